// Stand-in for an LC instrument (see Program.cs): a module's clusters, the remote services it takes
// from other modules of the instrument, as the cluster tool (LCRemoteService) asks for them. Not a
// model of real hardware.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace LicopModuleStandIn
{
    /// <summary>
    /// A module keeps the servers configured for each of its services (Configure "service" "id;id",
    /// the operator's line, sets them). Its possible servers are the instrument's other modules.
    /// Types with commands of their own (ClusterCommands: service, possible query, configured query,
    /// active query) answer those as "id;id"; the set command is the configured query without its '?'
    /// ("id;id", its own identifier left out; "" tears down); 1364 also CCMP?, its configured servers
    /// not in the instrument. Other types, but G13.., answer LIST "RCA_REMOTE_SERVICES",
    /// "RCA_POSSIBLE_SERVERS:service" and "RCA_CONFIGURED_SERVERS:service", and take
    /// REMOTECLIENT:TEARDOWN "service" and REMOTECLIENT:SETUP "service","id".
    /// </summary>
    public abstract partial class StandInModule
    {
        private static readonly string[][] ClusterCommands =
        {
            new[] { "1364", "CCG PCCG? CCG?", "CCP PCCP? CCP?", "CCV PCCV? CCV?", "CCF PCCF? CCF?", "CCR PCCR? CCR?", "CCS PCCS? CCS?" },
            new[] { "1361", "CCP PCCP? CCFG?" },
            new[] { "1376|2226", "FCCC FCCP? FCCC?" },
            new[] { "1367", "ICV PICV? VCFG?", "ICS PICS? SCFG?", "ICF PICF? FCFG?" },
            new[] { "4227", "VLV1:PLP VLV1:PPLP? VLV1:DPLP? VLV1:LPLP?", "VLV2:PLP VLV2:PPLP? VLV2:DPLP? VLV2:LPLP?",
                "VLV1:VPM VLV1:PVPM? VLV1:DVPM? VLV1:LVPM?", "VLV2:VPM VLV2:PVPM? VLV2:DVPM? VLV2:LVPM?" },
        };
        private Dictionary<string, List<string>> mClusters;

        /// <summary>Its services' commands (service, possible, configured[, active]); none for a module of the generic interface.</summary>
        private IEnumerable<string[]> ServiceCommands
        {
            get { return (ClusterCommands.FirstOrDefault(c => Regex.IsMatch(Type, c[0])) ?? new string[1]).Skip(1).Select(s => s.Split(' ')); }
        }

        /// <summary>Its services, each with its configured servers.</summary>
        private Dictionary<string, List<string>> Clusters
        {
            get
            {
                if (mClusters == null)
                {
                    IEnumerable<string> services = ServiceCommands.Select(c => c[0]);
                    if (!services.Any() && !Type.StartsWith("G13", StringComparison.Ordinal))
                        services = this is MultisamplerModule || this is VialSamplerModule || this is HathiSamplerModule ? new[] { "HighPressLimit", "CbltAndPres", "MaxFlowLimit", "WaitVolume" }
                            : this is BinaryPumpModule ? new[] { "SolventLevelVol" } : services;
                    mClusters = services.ToDictionary(s => s, s => new List<string>());
                }
                return mClusters;
            }
        }

        /// <summary>The servers configured for its service (a module's firmware keeps them).</summary>
        public List<string> ConfiguredServers(string service)
        {
            lock (Sync)
            {
                if (!Clusters.ContainsKey(service))
                    throw new ArgumentException("No service " + service);
                return Clusters[service];
            }
        }

        /// <summary>Configures the servers ("id;id") of its service.</summary>
        public void Configure(string service, string servers)
        {
            lock (Sync)
            {
                List<string> configured = ConfiguredServers(service);
                configured.Clear();
                configured.AddRange(servers.Trim('"', '\'').Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Where(s => s != Identifier));
            }
        }

        private IEnumerable<string> OtherModules
        {
            get { return Server.Modules.Where(m => m != this).Select(m => m.Identifier); }
        }

        private string RemoteServices(string header, string argument)
        {
            if (header == "CCMP?" && Type.Contains("1364"))
                return Quote(string.Join(";", Clusters.Values.SelectMany(s => s).Distinct().Except(Server.Modules.Select(m => m.Identifier))));
            if (header.StartsWith("REMOTECLIENT:", StringComparison.Ordinal) && !ServiceCommands.Any())
            {
                string[] words = argument.Split(',').Select(a => a.Trim().Trim('"', '\'')).ToArray();
                List<string> configured = ConfiguredServers(words[0]);
                if (header == "REMOTECLIENT:TEARDOWN")
                    configured.Clear();
                else if (header != "REMOTECLIENT:SETUP" || words.Length < 2)
                    return null;
                else if (words[1].Length > 0 && !configured.Contains(words[1]))
                    configured.Add(words[1]);
                return "";
            }
            foreach (string[] commands in ServiceCommands)
            {
                if (header == commands[1])
                    return Quote(string.Join(";", OtherModules));
                if (header == commands[2])
                    return Quote(string.Join(";", Clusters[commands[0]]));
                if (commands.Length > 3 && header == commands[3])
                    return Quote(string.Join(";", Clusters[commands[0]].Intersect(Server.Modules.Select(m => m.Identifier))));
                if (header == commands[2].TrimEnd('?'))
                {
                    Configure(commands[0], argument);
                    return "";
                }
            }
            return null;
        }

        /// <summary>The items of an RCA_ list (services, a service's possible or configured servers); null for another list.</summary>
        private IEnumerable<string> ClusterValues(string name)
        {
            if (ServiceCommands.Any() || !name.StartsWith("RCA_", StringComparison.Ordinal))
                return null;
            string service = name.Substring(name.IndexOf(':') + 1);
            if (name == "RCA_REMOTE_SERVICES")
                return Clusters.Keys;
            if (!Clusters.ContainsKey(service))
                return null;
            return name.StartsWith("RCA_POSSIBLE_SERVERS:", StringComparison.Ordinal) ? OtherModules
                : name.StartsWith("RCA_CONFIGURED_SERVERS:", StringComparison.Ordinal) ? Clusters[service] : null;
        }
    }
}
