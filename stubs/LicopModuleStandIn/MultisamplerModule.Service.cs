// Stand-in for an LC instrument (see Program.cs): the multisampler's service mode, in which it
// holds a needle out for maintenance (the seat backflush flushes the seat meanwhile), and its
// injection valve. Not a model of real hardware.
using System;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Service mode: SAMPLER:SERVICE:ON n moves needle n (1 or 2) out (event 25479 once there) and
    /// keeps the sampler not ready (bit 20) until SAMPLER:SERVICE:OFF a (a 1: auto referencing
    /// required, bit 21) ends it (event 25480). ~RDY? names the reasons it is not ready
    /// ("ServiceMode", "AutoReferencingRequired", else "Ready").
    /// The injection valve (two needles, each with its side): ACT:VALVE? (1 left, 2 right),
    /// VALVE:LEFT and VALVE:RIGHT switch it (events 25067 and 25068 once there); no valve test
    /// runs (ACT:VALVE:TEST:MAINPASS? 0); NEEDLE:USEMODE? the needle in use, NEEDLE:USEMODE n sets it.
    /// </summary>
    public sealed partial class MultisamplerModule
    {
        private const int ServiceModeBit = 1 << 20;
        private const int AutoReferencingBit = 1 << 21;

        /// <summary>The needle held out in service mode, 0 while the sampler is not in it.</summary>
        public int ServiceNeedle { get; private set; }

        /// <summary>The needle in use (NEEDLE:USEMODE?): 0 alternating, 1 left, 2 right.</summary>
        public int NeedleUse { get; set; } = 1;

        /// <summary>Where the injection valve stands: 1 left, 2 right.</summary>
        public int Valve { get; private set; } = 1;

        private string Service(string header, string argument)
        {
            switch (header)
            {
                case "SAMPLER:SERVICE:ON":
                    {
                        int needle = (int)Number(argument, 1, 2);
                        if (ServiceNeedle != 0)
                            throw new InvalidOperationException();
                        SetNotReady(ServiceModeBit, true);
                        After(500, () =>
                        {
                            ServiceNeedle = needle;
                            Raise("EF", 25479, needle);
                        });
                        return "";
                    }
                case "SAMPLER:SERVICE:OFF":
                    {
                        bool autoReferencing = Number(argument, 0, 1) == 1;
                        if ((NotReadyBits & ServiceModeBit) == 0)
                            throw new InvalidOperationException();
                        After(500, () =>
                        {
                            ServiceNeedle = 0;
                            SetNotReady(ServiceModeBit, false);
                            SetNotReady(AutoReferencingBit, autoReferencing);
                            Raise("EF", 25480, 0);
                        });
                        return "";
                    }
                case "~RDY?":
                    {
                        string reasons = ((NotReadyBits & ServiceModeBit) != 0 ? "ServiceMode," : "") + ((NotReadyBits & AutoReferencingBit) != 0 ? "AutoReferencingRequired," : "") + (BCRCleaning ? "BCRCleaning," : "");
                        return Quote(reasons.Length == 0 ? "Ready" : reasons.TrimEnd(','));
                    }
                case "NEEDLE:USEMODE?": return NeedleUse.ToString(Invariant);
                case "NEEDLE:USEMODE":
                    NeedleUse = (int)Number(argument, 0, 2);
                    return "";
                case "ACT:VALVE?": return Valve.ToString(Invariant);
                case "ACT:VALVE:TEST:MAINPASS?": return "0";
                case "VALVE:LEFT":
                case "VALVE:RIGHT":
                    {
                        int valve = header == "VALVE:LEFT" ? 1 : 2;
                        After(300, () =>
                        {
                            Valve = valve;
                            ValveAngle = null;
                            Raise("EF", valve == 1 ? 25067 : 25068, 0);
                        });
                        return "";
                    }
                default: return null;
            }
        }
    }
}
