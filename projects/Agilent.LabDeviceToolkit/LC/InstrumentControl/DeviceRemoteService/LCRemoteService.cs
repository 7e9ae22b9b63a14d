/*
 * Exposes the remote-service (cluster) configuration of one liquid-chromatography module through
 * the RemoteServiceBase contract by sending text commands over the module's device driver. At
 * construction, InitializeCommandLists picks a command table from regex matches on the module's
 * unique identifier. The list-update overrides read that table to fill the service,
 * possible-server, configured-server, missing-partner and configurable lists. Every device read
 * goes through the QueryDevice overloads, which turn list-type or semicolon-separated replies into
 * server entries. SetConfiguration and ClearConfiguration send either the per-service command
 * strings or the generic REMOTECLIENT commands, and report the first failure as text, with an
 * empty string meaning success.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.DeviceRemoteService
{
    public class LCRemoteService : RemoteServiceBase
    {
        #region Members

        /// <summary>
        /// Module whose remote services are handled; null when built from an identifier alone, in
        /// which case no device command is ever sent because QueryDevice and the configuration
        /// methods require it.
        /// </summary>
        private LC1100Module LcModule;
        /// <summary>
        /// Driver used for every Send, lookup and state query; checked for null before each use.
        /// </summary>
        private IIxteVexDevDrv _devDrv;

        public LC1100Module Module
        {
            get { return LcModule; }
        }

        public IIxteVexDevDrv Instrument
        {
            get { return _devDrv; }
        }

        /// <summary>
        /// Maps each service key to its command set; its key order is also the order of
        /// _remoteServices and of the partner commands matched by position in
        /// UpdateNotReadyRemoteServicesList.
        /// </summary>
        private Dictionary<string, LCCommands> _remoteServiceCommands = new Dictionary<string, LCCommands>();
        /// <summary>
        /// Query commands separated by ';' or ','; each reply is compared with the configured
        /// servers of the service at the same position in _remoteServiceCommands.
        /// </summary>
        private string _activePartnersCommands = "";
        /// <summary>
        /// One query whose reply is taken directly as the not-ready list; when set, it takes
        /// precedence over _activePartnersCommands.
        /// </summary>
        private string _missingPartnersCommand = "";

        #endregion

        #region ctor,dtor

        /// <summary>
        /// The command table must be filled before UpdateLists, because the list-update overrides
        /// below read _remoteServiceCommands; reversing the two calls would leave every list empty.
        /// </summary>
        public LCRemoteService(IIxteVexDevDrv devDrv, LC1100Module lcModule)
        :base(lcModule.ModuleUniqueIdentifier)
        {
            LcModule = lcModule;
            _devDrv = devDrv;
            InitializeCommandLists();
            UpdateLists();
        }

        /// <summary>
        /// With no module, QueryDevice returns false for every command, so a generic-interface
        /// identifier gets no service names and the device-derived lists stay empty; Name and
        /// Picture still work from the identifier.
        /// </summary>
        public LCRemoteService(IIxteVexDevDrv devDrv, string moduleUniqueIdentifier)
        :base(moduleUniqueIdentifier)
        {
            LcModule = null;
            _devDrv = devDrv;
            InitializeCommandLists();
            UpdateLists();
        }

        public LCRemoteService(IIxteVexDevDrv devDrv, ICL_BaseDevice icldevice)
            :this(devDrv, icldevice.LcModule)
        {
        }

        public LCRemoteService(ICL_Instrument iclInstrument, ICL_BaseDevice icldevice)
            :this(iclInstrument.DeviceDriver, icldevice.LcModule)
        {
        }

        #endregion

        #region Updates
        #region List updates

        /// <summary>
        /// Rebuilds the service list from the command-table keys in the table's order; the other
        /// list updates iterate _remoteServices, so this one has to run before them.
        /// </summary>
        protected override void UpdateRemoteServicesList()
        {
            _remoteServices.Clear();
            _remoteServices.AddRange(_remoteServiceCommands.Keys);
            RaisePropertyChanged("RemoteServices");
        }

        /// <summary>
        /// For each service, uses the service's own possible-servers command when it has one;
        /// otherwise, for default-interface services, tries the RCA list query and falls back to
        /// the RC one. Only the first query that succeeds contributes, and a service with no
        /// working query keeps an empty list.
        /// </summary>
        protected override void UpdatePossibleServersList()
        {
            _possibleServers.Clear();
            foreach (String service in _remoteServices)
            {
                // Keeps a service that appears twice in _remoteServices from being queried twice
                // or from throwing on the duplicate Add.
                if (!_possibleServers.ContainsKey(service))
                {
                    _possibleServers.Add(service, new List<string>());
                    if (_remoteServiceCommands.ContainsKey(service))
                    {
                        if (!string.IsNullOrEmpty(_remoteServiceCommands[service].PossibleServers))
                        {
                            List<string> servers;

                            // The string overload drops any index and keeps only the server
                            // identifiers.
                            if (QueryDevice(_remoteServiceCommands[service].PossibleServers, out servers))
                            {
                                _possibleServers[service].AddRange(servers);
                            }
                        }
                        else if (_remoteServiceCommands[service].SupportsDefaultFWInterface)
                        {
                            List<string> servers;
                            if (QueryDevice(string.Format("list \"RCA_POSSIBLE_SERVERS:{0}\"", service), out servers))
                            {
                                _possibleServers[service].AddRange(servers);
                            }
                            else if (QueryDevice(string.Format("list \"RC_POSSIBLE_SERVERS:{0}\"", service), out servers))
                            {
                                _possibleServers[service].AddRange(servers);
                            }
                        }
                    }
                }
            }
            RaisePropertyChanged("PossibleServers");
        }

        /// <summary>
        /// Same pattern as UpdatePossibleServersList, but with a three-step fallback for
        /// default-interface services: the indexed RCA query, then the plain RCA query, then the RC
        /// query. This overload keeps RemoteServiceServer entries, so an index parsed from a
        /// "server,index" value survives into the list.
        /// </summary>
        protected override void UpdateConfiguredServersList()
        {
            _configuredServers.Clear();
            foreach (String service in _remoteServices)
            {
                if (!_configuredServers.ContainsKey(service))
                {
                    _configuredServers.Add(service, new List<RemoteServiceServer>());
                    if (_remoteServiceCommands.ContainsKey(service))
                    {
                        if (!string.IsNullOrEmpty(_remoteServiceCommands[service].GetConfiguredServers))
                        {
                            List<RemoteServiceServer> servers;

                            if (QueryDevice(_remoteServiceCommands[service].GetConfiguredServers, out servers))
                            {
                                _configuredServers[service].AddRange(servers);
                            }
                        }
                        else if (_remoteServiceCommands[service].SupportsDefaultFWInterface)
                        {
                            List<RemoteServiceServer> servers;
                            if (QueryDevice(string.Format("list \"RCA_CONFIGURED_SERVERS_IDX:{0}\"", service), out servers))
                            {
                                _configuredServers[service].AddRange(servers);
                            }
                            else if (QueryDevice(string.Format("list \"RCA_CONFIGURED_SERVERS:{0}\"", service), out servers))
                            {
                                _configuredServers[service].AddRange(servers);
                            }
                            else if (QueryDevice(string.Format("list \"RC_CONFIGURED_SERVERS:{0}\"", service), out servers))
                            {
                                _configuredServers[service].AddRange(servers);
                            }
                        }
                    }
                }
            }
            RaisePropertyChanged("ConfiguredServers");
        }

        /// <summary>
        /// Resets the missing-server map each time; only the key setup done by the base class fills
        /// it.
        /// </summary>
        protected override void UpdateMissingServersList()
        {
            _missingServers.Clear();
            base.EnsureRemoteServiceKeysExist(_missingServers);
            RaisePropertyChanged("MissingServers");
        }

        /// <summary>
        /// Three strategies, chosen in order: a dedicated missing-partners command, the per-service
        /// active-partner comparison, and otherwise every configured server across all services
        /// that is not among the driver's modules. Without both a module and a driver the list
        /// stays empty.
        /// </summary>
        protected override void UpdateNotReadyRemoteServicesList()
        {
            _notReadyRemoteServices.Clear();

            if (LcModule != null && _devDrv != null)
            {
                if (!string.IsNullOrEmpty(_missingPartnersCommand))
                {
                    //this module supports a special command that returns a list of missing modules that are required for proper operation
                    _notReadyRemoteServices.AddRange(QueryDevice(_missingPartnersCommand));
                }
                else if (!string.IsNullOrEmpty(_activePartnersCommands))
                {
                    //this modules supports special commands that returns a list of active
                    //modules that are required. The difference here is that you may compare
                    //against these values. Why?s Especially in the case of the jet stream for example,
                    //if the jet stream is not the configured heater, then it will ALWAYS be missing if we
                    //simply throw it in the kitchen sink.

                    int serviceIndex = 0;
                    // Splits on ';' when present, else on ','. For the "1316" table,
                    // "LPLP?;LVPM?;LCFL?" gives three queries paired with services PLP, VPM and
                    // CLFW, in that order.
                    foreach (string command in _activePartnersCommands.Split(_activePartnersCommands.Contains(";") ? ';' : ','))
                    {
                        List<string> moduleList = QueryDevice(command);
                        // Each command's reply is compared against the configured servers of the
                        // service registered at the same position, and the results are appended.
                        string service = _remoteServiceCommands.Keys.ElementAt(serviceIndex++);
                        // Keeps only configured servers not named in this reply. Example:
                        // configured [A:1, B:2] and reply [B:2] adds A:1.
                        _notReadyRemoteServices.AddRange(DetermineMissingValues(ConfiguredServers[service], moduleList));
                    }
                }
                else
                {
                    //since there isn't a well known or consistent set of commands for determining missing partners for modules (ie, G1170A does it, but nothing else uses it, not consistently)
                    //at least in the case where we have a list of requirements, we can compare against what's missing, but won't be much good in every case
                    _notReadyRemoteServices.AddRange(DetermineMissingCANModules(SummarizeDictionaryValues(ConfiguredServers)));
                }
            }

            RaisePropertyChanged("NotReadyRemoteServices");
        }

        /// <summary>
        /// A service is configurable when it has its own set command or supports the generic
        /// interface; the string SetConfiguration and ClearConfiguration check this list before
        /// sending a service-specific command.
        /// </summary>
        protected override void UpdateConfigurableRemoteServicesList()
        {
            _configurableRemoteServices.Clear();
            foreach (String remoteService in _remoteServiceCommands.Keys)
            {
                if (!string.IsNullOrEmpty(_remoteServiceCommands[remoteService].SetConfiguredServers) || _remoteServiceCommands[remoteService].SupportsDefaultFWInterface)
                {
                    _configurableRemoteServices.Add(remoteService);
                }
            }
            RaisePropertyChanged("ConfigurableRemoteServices");
        }

        #endregion


        #region Initialization

        /// <summary>
        /// Branches are tested top to bottom, and the first identifier match wins. Each match is an
        /// unanchored, case-sensitive substring search, so "1316" matches anywhere in the
        /// identifier. Each branch registers LCCommands entries with possible, get, set and clear
        /// strings, plus display names. An identifier that matches no branch gets no services.
        /// </summary>
        private void InitializeCommandLists()
        {
            // Only in this branch is the module's own identifier embedded in the set template. For
            // identifier X and servers S, CCG is sent as CCG "X;S".
            if (UniqueIdentifierMatches("1364[ABCD]"))
            {
                // This family reports missing partners with one query, so its services are not
                // compared one by one.
                _missingPartnersCommand = "CCMP?";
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
                // Three partner queries, in the same order as the three services added below.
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
                _remoteServiceCommands.Add("CFL", new LCCommands("PCFL?", "CFLW?", "CFLW \"{0}\"", "CFLW \"\""));

                _remoteServicesUserNames.Add("CFL", "Main pump cluster configuration");
            }
            else if (UniqueIdentifierMatches("1361"))
            {
                _remoteServiceCommands.Add("CCP", new LCCommands("PCCP?", "CCFG?", "CCFG \"{0}\"", "CCFG \"\""));

                _remoteServicesUserNames.Add("CCP", "Composition cluster configuration");
            }
            else if (UniqueIdentifierMatches("1376|2226"))
            {
                _remoteServiceCommands.Add("FCCC", new LCCommands("FCCP?", "FCCC?", "FCCC \"{0}\"", "FCCC \"\""));

                _remoteServicesUserNames.Add("FCCC", "Fast composition change service");
            }
            else if (UniqueIdentifierMatches("1367|1377|2258|5667A|4226"))
            {
                _remoteServiceCommands.Add("ICV", new LCCommands("PICV?", "VCFG?", "VCFG \"{0}\"", "VCFG \"\""));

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
                // Four partner queries, in the same order as the four valve services added below,
                // so position n of the split pairs with key n.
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
            else if (!UniqueIdentifierMatches("1390B")
                && UniqueIdentifierMatches("4212|7117"))
            {
				// These services have no command strings, so every query, setup and teardown for
				// them uses the generic list and REMOTECLIENT commands keyed by the service name.
				_remoteServiceCommands.Add("HDR_Cluster", new LCCommands("", "", "", "", true));
                _remoteServicesUserNames.Add("HDR_Cluster", Strings.RemoteServiceClusterConfigurationWithHDRDad);
                _remoteServiceCommands.Add("ActualFlow", new LCCommands("", "", "", "", true));
                _remoteServicesUserNames.Add("ActualFlow", Strings.RemoteServiceClusterConfigurationWithPump);
			}
            else if (!UniqueIdentifierMatches("1390B") && !string.IsNullOrEmpty(_uniqueIdentifier) &&
                (UniqueIdentifierMatches("G1364[EF]|5664[B]") || 
                !_uniqueIdentifier.StartsWith("G13", System.StringComparison.InvariantCultureIgnoreCase)))
            { 
                // The service names come from the device, so this branch registers services only
                // when a module is set and the driver is connected.
                foreach (String service in GetGenericInterfaceServiceNames())
                {
                    _remoteServiceCommands.Add(service, new LCCommands("", "", "", "", true));
                    _remoteServicesUserNames.Add(service, string.Format(Strings.RemoteServiceClusterConfigurationWithGenericService, service));
                }
            }
        }

        #endregion
        #region Various

        /// <summary>
        /// Builds a Regex per call; the pattern may match any part of the identifier unless it is
        /// anchored.
        /// </summary>
        private bool UniqueIdentifierMatches(string pattern)
        {
            return new Regex(pattern).IsMatch(_uniqueIdentifier);
        }

        /// <summary>
        /// Asks for the RCA list first and uses the RC list only if that query fails. An empty list
        /// comes back when both fail, since QueryDevice always assigns a new list.
        /// </summary>
        private List<string> GetGenericInterfaceServiceNames()
        {
            List<string> retVal;
            if (!QueryDevice("list \"RCA_REMOTE_SERVICES\"", out retVal))
            {
                QueryDevice("list \"RC_REMOTE_SERVICES\"", out retVal);
            }
            return retVal;
        }

        /// <summary>
        /// Projects the full query onto server identifiers; any index is lost. The success flag
        /// passes through unchanged.
        /// </summary>
        private bool QueryDevice(string command, out List<string> retVal)
        {
            retVal = new List<string>();
            List<RemoteServiceServer> fwRetVal;
            if (QueryDevice(command, out fwRetVal))
            {
                retVal = fwRetVal.Select(s => s.Server).ToList();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when a connected driver and a module exist, the command is non-empty,
        /// Send does not throw, and the reply is accepted and is neither impossible nor an error. A
        /// true result can still carry an empty list.
        /// </summary>
        private bool QueryDevice(string command, out List<RemoteServiceServer> retVal)
        {
            retVal = new List<RemoteServiceServer>();
            if (_devDrv != null && _devDrv.Connection != null && _devDrv.Connection.State == ConnectionState.Connected && LcModule != null && !string.IsNullOrEmpty(command))
            {
                LCReplyData reply;
                try
                {
                    reply = _devDrv.Send(LcModule, command);
                }
                catch
                {
                    return false;
                }

                if (reply != null && reply.IsAcceptedCommand)
                {
                    if (reply.Type == LCReplyData.ReplyType.ReplyImpossible || reply.Type == LCReplyData.ReplyType.ReplyError)
                    {
                        return false;
                    }

                    // Each non-empty list value is read as "server" or "server,index". For
                    // "G1234A:DE1,2", Server is "G1234A:DE1" and Index is 2. A non-numeric second
                    // part leaves Index unset.
                    if (reply.AdditionalLabDeviceData != null && reply.AdditionalLabDeviceData is LCListData)
                    {
                        try
                        {
                            foreach (LCListDataRecord record in (reply.AdditionalLabDeviceData as LCListData).Data)
                            {
                                foreach (string value in record.Values)
                                {
                                    if (!string.IsNullOrEmpty(value))
                                    {
                                        string[] split = value.Split(',');
                                        RemoteServiceServer server = new RemoteServiceServer() { Server = split[0] };
                                        int index;
                                        if (split.Length > 1 && int.TryParse(split[1], out index))
                                        {
                                            server.Index = index;
                                        }
                                        retVal.Add(server);
                                    }
                                }
                            }
                        }
                        catch
                        { }
                    }
                    else
                    {
                        // For a plain reply, keeps ';'-separated parts that contain ':' and differ
                        // from this module's identifier. Example: reply "A:1;B;C:2" from module
                        // "C:2" yields only "A:1".
                        string[] uids = reply.Reply.Split(';');
                        if (uids != null && uids.Length > 0)
                        {
                            for (int i = 0; i < uids.Length; i++)
                            {
                                if (!uids[i].Equals(_uniqueIdentifier) && uids[i].Contains(":"))
                                {
                                    retVal.Add(new RemoteServiceServer() { Server = uids[i] });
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
        /// Drops the success flag, so a failed query and an empty reply both give an empty list.
        /// </summary>
        private List<string> QueryDevice(string command)
        {
            List<string> retVal = new List<string>();
            QueryDevice(command, out retVal);
            return retVal;
        }

        /// <summary>
        /// Builds a module object only to get its name and image. Text before the first ':' is the
        /// first argument, text after it the second. Input without ':' gets a module with fixed
        /// fallback identifiers, and descriptions are looked up only when the driver is the
        /// concrete IxteVexDevDrv type.
        /// </summary>
        private LC1100Module CreatePseudoDevice(string uniqueIdentifier)
        {
            if (string.IsNullOrEmpty(uniqueIdentifier) || !uniqueIdentifier.Contains(":"))
            {
                return new LC1100Module("G0000", "PR00000000");
            }

            string[] split = uniqueIdentifier.Split(':');
            LC1100Module retVal = new LC1100Module(split[0], split[1]);
            if (_devDrv != null && _devDrv is IxteVexDevDrv)
            {
                retVal.QueryLookupDescriptions(_devDrv as IxteVexDevDrv);
            }

            return retVal;
        }

        /// <summary>
        /// Starts from all required identifiers and removes every copy of each identifier the
        /// driver has as a module; what remains is reported as missing. Example: required [A:1,
        /// A:1, B:2] with module A:1 present gives [B:2].
        /// </summary>
        private List<string> DetermineMissingCANModules(List<string> requiredModules)
        {
            List<string> retVal = new List<string>();
            retVal.AddRange(requiredModules);

            if (_devDrv != null)
            {
                foreach(LC1100Module module in _devDrv.Modules)
                {
                    if (retVal.Contains(module.ModuleUniqueIdentifier))
                    {
                        retVal.RemoveAll(temp => temp == module.ModuleUniqueIdentifier);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Unlike DetermineMissingCANModules, each existing value removes only one matching copy.
        /// Example: required [A, A, B] and existing [A] give [A, B].
        /// </summary>
        private List<string> DetermineMissingValues(List<string> requiredValues, List<string> existingValues)
        {
            List<string> retVal = new List<string>(requiredValues);
            foreach (string temp in existingValues)
            {
                if (retVal.Contains(temp))
                {
                    retVal.Remove(temp);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Flattens all values in key order and keeps duplicates; a null dictionary gives an empty
        /// list.
        /// </summary>
        private List<string> SummarizeDictionaryValues(Dictionary<string, List<string>> dictionary)
        {
            List<string> retVal = new List<string>();
            if (dictionary != null)
            {
                foreach (string key in dictionary.Keys)
                {
                    foreach (string value in dictionary[key])
                    {
                        retVal.Add(value);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Union of the keys of both dictionaries: first-dictionary keys in order, then
        /// second-dictionary keys not already present.
        /// </summary>
        private List<string> SummarizeDictionaryKeys(Dictionary<string, List<string>> dictionary1, Dictionary<string, List<string>> dictionary2)
        {
            List<string> retVal = new List<string>(dictionary1.Keys);
            foreach (string key in dictionary2.Keys)
            {
                if (!retVal.Contains(key))
                {
                    retVal.Add(key);
                }
            }
            return retVal;
        }

        #endregion
        #endregion

        #region Abstract and Virtual Functions
        #region Properties

        /// <summary>
        /// Prefers the module's localized long name. Without a module, it looks up the text before
        /// the first ':' of the identifier in the driver's module-name table, with "" as the
        /// lookup's last argument.
        /// </summary>
        public override string Name
        {
            get
            {
                if (LcModule != null)
                {
                    return LcModule.ModuleLongNameOriginalLocalized;
                }
                else if (_devDrv != null && !string.IsNullOrEmpty(_uniqueIdentifier) && _uniqueIdentifier.Contains(":"))
                {
                    return _devDrv.LookupDescriptionLocalized(IxteVexDevDrv.LookupTypes.ModuleNames, _uniqueIdentifier.Split(':')[0], "");
                }
                return base.Name;
            }
        }

        /// <summary>
        /// Without a module, builds a new pseudo module from the identifier on every read, which
        /// may query the driver for descriptions each time.
        /// </summary>
        public override Image Picture
        {
            get
            {
                if (LcModule != null)
                {
                    return LcModule.ModuleImage != null ? LcModule.ModuleImage : LcModule.ModuleImageUnknown;
                }
                else
                {
                    LC1100Module pseudoDevice = CreatePseudoDevice(_uniqueIdentifier);
                    return pseudoDevice.ModuleImage != null ? pseudoDevice.ModuleImage : pseudoDevice.ModuleImageUnknown;
                }
            }
        }

        /// <summary>
        /// Maps the driver's state for the module to a colour. NotReady is yellow for Series1200
        /// modules and red for all others, and states not listed fall to gray. The base colour is
        /// used only when the module or driver is missing.
        /// </summary>
        public override Color StatusColor
        {
            get
            {
                if (LcModule != null && _devDrv != null)
                {
                    switch (_devDrv.GetModuleState(LcModule))
                    {
                        case LC1100ModuleState.Error:
                            return Color.Red;
                        case LC1100ModuleState.Resident:
                            return Color.Gray;
                        case LC1100ModuleState.Idle:
                            return Color.Lime;
                        case LC1100ModuleState.Measurement:
                            return Color.Yellow;
                        case LC1100ModuleState.NotReady:
                            if (LcModule.ModuleSeriesType == LC1100Module.SeriesTypes.Series1200)
                            {
                                return Color.Yellow;
                            }
                            else
                            {
                                return Color.Red;
                            }
                        case LC1100ModuleState.Test:
                            return Color.Yellow;
                        case LC1100ModuleState.Unknown:
                            return Color.Gray;
                        default:
                            return Color.Gray;
                    }
                }

                return base.StatusColor;
            }
        }

        /// <summary>
        /// Uses the localized description of the module's "Ready" state-machine entry; if that
        /// lookup returns nothing, or the module or driver is missing, the text is empty.
        /// </summary>
        public override string StatusText
        {
            get
            {
                if (LcModule != null && _devDrv != null)
                {
                    LCEventData eventData = _devDrv.LookupStateMachine(LcModule, "Ready");
                    if (eventData != null)
                    {
                        return eventData.CodeDescriptionLocalized;
                    }
                }

                return "";
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns "" on success or an error text. Generic-interface services without a set command
        /// are split into a list and go to the list overload. Configurable services with a set
        /// command get the whole string placed into the template. Everything else goes to the base
        /// class.
        /// </summary>
        public override string SetConfiguration(string serviceName, string serverUniqueIdentifiers)
        {
            if (_remoteServiceCommands.ContainsKey(serviceName) && _remoteServiceCommands[serviceName].SupportsDefaultFWInterface && string.IsNullOrEmpty(_remoteServiceCommands[serviceName].SetConfiguredServers))
            {
                // Splits on ';' when present, else on ','. "A:1;B:2" and "A:1,B:2" both give [A:1,
                // B:2], but "A:1;B:2,C" gives [A:1, B:2,C].
                return SetConfiguration(serviceName, new List<string>(serverUniqueIdentifiers.Split(serverUniqueIdentifiers.Contains(";") ? ';' : ',') ));
            }
            else if (_configurableRemoteServices.Contains(serviceName) && _devDrv != null && LcModule != null && _remoteServiceCommands.ContainsKey(serviceName) && !string.IsNullOrEmpty(_remoteServiceCommands[serviceName].SetConfiguredServers))
            {
                LCReplyData reply;
                try
                {
                    // The identifiers are inserted as one string. For service PLP on a "1316"
                    // module, "A:1;B:2" is sent as DPLP "A:1;B:2".
                    reply = _devDrv.Send(LcModule, string.Format(_remoteServiceCommands[serviceName].SetConfiguredServers, serverUniqueIdentifiers));
                }
                catch (System.Exception ex)
                {
                    // Reports the inner exception's message when there is one, since that usually
                    // carries the driver's reason; the same rule is used by every Send below.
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
            else
            {
                return base.SetConfiguration(serviceName, serverUniqueIdentifiers);
            }
        }

        /// <summary>
        /// This overload and the string overload call each other on opposite conditions, so the
        /// call chain ends after one hop. On the generic path, it first tears down the service and
        /// then sets up each non-empty identifier in order. It stops at the first failure, leaving
        /// the teardown and earlier setups in effect, and returns "" without sending anything when
        /// the driver or module is missing.
        /// </summary>
        public string SetConfiguration(string serviceName, List<string> serverUniqueIdentifiers)
        {
            if (_remoteServiceCommands.ContainsKey(serviceName) && _remoteServiceCommands[serviceName].SupportsDefaultFWInterface && string.IsNullOrEmpty(_remoteServiceCommands[serviceName].SetConfiguredServers))
            {
                if (_devDrv != null && LcModule != null)
                {
                    LCReplyData reply;
                    try
                    {
                        // The teardown removes any existing setup so that the following SETUP
                        // commands leave only the given servers configured; if it is rejected,
                        // nothing is set up.
                        reply = _devDrv.Send(LcModule, string.Format("REMOTECLIENT:TEARDOWN \"{0}\"", serviceName));
                    }
                    catch (System.Exception ex)
                    {
                        if (ex.InnerException != null)
                        {
                            return ex.InnerException.Message;
                        }
                        return ex.Message;
                    }
                    if (reply.IsAcceptedCommand)
                    {
                        foreach (string uid in serverUniqueIdentifiers)
                        {
                            if (!string.IsNullOrEmpty(uid))
                            {
                                try
                                {
                                    reply = _devDrv.Send(LcModule, string.Format("REMOTECLIENT:SETUP \"{0}\",\"{1}\"", serviceName, uid));
                                }
                                catch (System.Exception ex)
                                {
                                    if (ex.InnerException != null)
                                    {
                                        return ex.InnerException.Message;
                                    }
                                    return ex.Message;
                                }
                                if (!reply.IsAcceptedCommand)
                                {
                                    if (reply.CodeNumber == 501)
                                    {
                                        //already exists, try again but add the ModuleID
                                        try
                                        {
                                            // The retry appends the module's own ID as a third
                                            // argument; its reply is then judged by the check
                                            // after this block.
                                            reply = _devDrv.Send(LcModule, string.Format("REMOTECLIENT:SETUP \"{0}\",\"{1}\",{2}", serviceName, uid, LcModule.ModuleID));
                                        }
                                        catch (System.Exception ex)
                                        {
                                            if (ex.InnerException != null)
                                            {
                                                return ex.InnerException.Message;
                                            }
                                            return ex.Message;
                                        }
                                    }
                                    else if (reply.CodeNumber == 3635)
                                    {
                                        //requires an index for this server setup. lets just try and assign an index starting with 1
                                        int index = 1;
                                        try
                                        {
                                            do
                                            {
                                                reply = _devDrv.Send(LcModule, string.Format("REMOTECLIENT:SETUP \"{0}\",\"{1}\",{2}", serviceName, uid, index));
                                                index++;
                                            }
                                            while (!reply.IsAcceptedCommand && reply.CodeNumber == 3635);
                                        }
                                        catch (System.Exception ex)
                                        {
                                            if (ex.InnerException != null)
                                            {
                                                return ex.InnerException.Message;
                                            }
                                            return ex.Message;
                                        }
                                    }
                                }

                                // One check covers the first reply and both retries: any
                                // identifier still rejected ends the method with that reply's
                                // localized description.
                                if (!reply.IsAcceptedCommand)
                                {
                                    return reply.CodeDescriptionLocalized;
                                }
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
                // Joins the identifiers with ';'. Empty entries leave the running string empty, so
                // [A:1, "", B:2] becomes "A:1;B:2" while ["", A:1] becomes "A:1".
                string uids = "";
                foreach (string uid in serverUniqueIdentifiers)
                {
                    if (string.IsNullOrEmpty(uids))
                    {
                        uids = uid;
                    }
                    else
                    {
                        uids = uids + ";" + uid;
                    }
                }
                return SetConfiguration(serviceName, uids);
            }
        }

        /// <summary>
        /// Only configurable services that are in the table and have a driver and module are
        /// handled here. A specific clear command is preferred over a generic teardown, and "" is
        /// returned when neither exists or the command is accepted.
        /// </summary>
        public override string ClearConfiguration(string serviceName)
        {
            if (_configurableRemoteServices.Contains(serviceName) && _devDrv != null && LcModule != null && _remoteServiceCommands.ContainsKey(serviceName))
            {
                LCReplyData reply = null;
                if (!string.IsNullOrEmpty(_remoteServiceCommands[serviceName].ClearConfiguredServers))
                {
                    try
                    {
                        reply = _devDrv.Send(LcModule, _remoteServiceCommands[serviceName].ClearConfiguredServers);
                    }
                    catch (System.Exception ex)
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
                        reply = _devDrv.Send(LcModule, string.Format("REMOTECLIENT:TEARDOWN \"{0}\"", serviceName));
                    }
                    catch (System.Exception ex)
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
            else
            {
                return base.ClearConfiguration(serviceName);
            }
        }
        #endregion
        #endregion

        #region User Error Message Lookup

        /// <summary>
        /// long.MinValue has its own message; every other code is formatted into the generic
        /// unknown-error text.
        /// </summary>
        public virtual string LookupUserErrorMessage(long errorCode)
        {
            if (errorCode == long.MinValue)
            {
                return Strings.RemoteServiceIllegalAttemptToConfigure;
            }
            return string.Format(Strings.RemoteServiceUnknownError, errorCode);
        }
        #endregion

        #region LCCommands
        /// <summary>
        /// Command strings for one service; an empty string means "no such command". The set string
        /// is a format template whose {0} receives the server identifiers. When
        /// SupportsDefaultFWInterface is true and a string is empty, callers use the generic RCA/RC
        /// list queries and REMOTECLIENT commands keyed by the service name.
        /// </summary>
        private class LCCommands
        {
            #region Private Members
            private bool _supportsDefaultFWInterface = false;
            private string _possibleServers = "";
            private string _getConfiguredServers = "";
            private string _setConfiguredServers = "";
            private string _clearConfiguredServers = "";
            #endregion

            #region ctor, dtor
            /// <summary>
            /// Leaves SupportsDefaultFWInterface false, so only the given command strings are used
            /// for this service.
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
            #endregion
            #region Properties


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
            #endregion
        }
        #endregion
    }
}
