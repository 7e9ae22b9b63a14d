// Stand-in for an LC instrument (see Program.cs): the fraction collector's peak detectors, the
// detectors of the instrument it clusters with, for the sampler plug-in's delay volume tool. Not a
// model of real hardware.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Peak detectors: PCCP? the detectors of the instrument ("id;id"), CCP? those configured as its
    /// peak detectors, CCP "id;id" configures them (four at most, its own identifier left out). PDDL? "detector" gives
    /// "detector",delay time (ms),delay volume for a configured detector or one with a stored delay
    /// volume, else "0,0".
    /// </summary>
    public sealed partial class FractionCollectorModule
    {
        /// <summary>The detectors configured as its peak detectors, by identifier (its service CCP, StandInModule.Clusters.cs).</summary>
        public List<string> PeakDetectors { get { return ConfiguredServers("CCP"); } }

        private string Cluster(string header, string argument)
        {
            switch (header)
            {
                case "PCCP?":
                    return Quote(string.Join(";", Server.Modules.Where(m => m is DetectorModule || m is FluorescenceDetectorModule || m is SolarisDetectorModule).Select(m => m.Identifier)));
                case "CCP?": return Quote(string.Join(";", PeakDetectors));
                case "CCP":
                    {
                        string[] detectors = argument.Trim().Trim('"').Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Where(d => d != Identifier).ToArray();
                        if (detectors.Length > 4)
                            throw new ArgumentException(argument);
                        PeakDetectors.Clear();
                        PeakDetectors.AddRange(detectors);
                        return "";
                    }
                case "PDDL?":
                    {
                        string detector = argument.Trim().Trim('"');
                        string delay;
                        if (!mDelayVolumes.TryGetValue(detector, out delay))
                        {
                            if (!PeakDetectors.Contains(detector))
                                return "0,0";
                            delay = "0,0";
                        }
                        return Quote(detector) + "," + delay.Replace(" ", "");
                    }
                default: return null;
            }
        }
    }
}
