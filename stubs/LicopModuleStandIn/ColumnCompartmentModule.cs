// Stand-in for an LC instrument (see Program.cs): a column compartment, for the remote-service
// (cluster) configuration. It is not part of the default stack; a caller adds it to
// StandInServer.Modules before the program connects. It keeps the partners configured for each
// of its services; the other modules of the stack are the ones it may work with, and the
// configured ones present in the stack are its active partners.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Column compartment with the remote services PLP (pressure limit), VPM (valve position) and
    /// CLFW (flow compensation). PPLP?, PVPM?, PCFW? list the possible partners; DPLP?, DVPM?,
    /// CLFW? the configured ones, which DPLP "id;id", DVPM "...", CLFW "..." set; LPLP?, LVPM?,
    /// LCFL? the active ones. Partners are "type:serial", separated by ';'.
    /// </summary>
    public sealed class ColumnCompartmentModule : StandInModule
    {
        private static readonly Dictionary<string, string> Possible = new Dictionary<string, string> { { "PPLP?", "PLP" }, { "PVPM?", "VPM" }, { "PCFW?", "CLFW" } };
        private static readonly Dictionary<string, string> Configured = new Dictionary<string, string> { { "DPLP", "PLP" }, { "DVPM", "VPM" }, { "CLFW", "CLFW" } };
        private static readonly Dictionary<string, string> Active = new Dictionary<string, string> { { "LPLP?", "PLP" }, { "LVPM?", "VPM" }, { "LCFL?", "CLFW" } };
        private readonly Dictionary<string, string[]> mPartners = new Dictionary<string, string[]>
        {
            { "PLP", new string[0] }, { "VPM", new string[0] }, { "CLFW", new string[0] }
        };

        public ColumnCompartmentModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            NotReadyBits = 0;
        }

        /// <summary>The partners configured for a service (PLP, VPM or CLFW).</summary>
        public IList<string> Partners(string service)
        {
            lock (Sync)
                return mPartners[service];
        }

        protected override string Execute(string header, string argument)
        {
            string service;
            if (Possible.TryGetValue(header, out service))
                return Quote(string.Join(";", Server.Modules.Where(m => m != this).Select(Id)));
            if (Active.TryGetValue(header, out service))
                return Quote(string.Join(";", mPartners[service].Where(p => Server.Modules.Any(m => Id(m) == p))));
            if (Configured.TryGetValue(header.TrimEnd('?'), out service))
            {
                if (header.EndsWith("?"))
                    return Quote(string.Join(";", mPartners[service]));
                mPartners[service] = argument.Trim('"').Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                return "";
            }
            return null;
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield break;
        }

        private static string Id(StandInModule module)
        {
            return module.Type + ":" + module.Serial;
        }
    }
}
