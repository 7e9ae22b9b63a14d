// Stand-in for an LC instrument (see Program.cs): a fraction collector with its delay sensor, for
// the sampler plug-in's delay-volume calibration. The sensor sits at the end of the tubing from the
// detector: a plug the sampler injects reaches it once the pump has pushed the tubing's volume
// through. Not a model of real hardware.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Fraction collector: CAL:STRT puts it into calibration mode (event 4852), CAL:STOP ends it;
    /// PREP gets it ready for a run (event 129, then ready 109); LGHT 0/1 the indoor light;
    /// TRAY:TYPE? its two trays (a well-plate tray left); MONA:DOOR? (1 closed); the delay volume it
    /// keeps for a detector (PDDL? "detector", PDDL "detector",value,unit) in µl; DelaySensorCounts
    /// (ACT:FDS?) the sensor: a resting level, plus a peak while an injected plug passes, TubingVolume
    /// µl (at Pump's flow) after the Sampler injected (its valve to bypass).
    /// </summary>
    public sealed class FractionCollectorModule : StandInModule
    {
        private const int Resting = 400;
        private readonly Dictionary<string, string> mDelayVolumes = new Dictionary<string, string>();
        private bool mBypassed;
        private DateTime? mInjectedAt;

        public FractionCollectorModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            Options = "AS";
            NotReadyBits = 0;
            TubingVolume = 150;
            Channels.Add(new ChannelDef("RD", 8, 2048, 0, 0));
        }

        /// <summary>The volume (µl) of the tubing between the detector and the delay sensor.</summary>
        public double TubingVolume { get; set; }
        /// <summary>The pump whose flow pushes the plug, and the sampler that injects it.</summary>
        public BinaryPumpModule Pump { get; set; }
        public AutosamplerModule Sampler { get; set; }
        public bool Calibrating { get; private set; }
        public bool LightOn { get; private set; }
        /// <summary>The commands the collector accepted, in their order.</summary>
        public List<string> Received { get; } = new List<string>();

        /// <summary>The delay sensor now: the resting level, and a peak once the plug arrives.</summary>
        public int DelaySensorCounts
        {
            get
            {
                lock (Sync)
                {
                    if (mInjectedAt == null || Pump == null || Pump.Flow <= 0)
                        return Resting;
                    double arrival = TubingVolume / (Pump.Flow * 1000.0 / 60.0);
                    double t = (DateTime.UtcNow - mInjectedAt.Value).TotalSeconds - arrival;
                    return Resting + (int)(5000 * Math.Exp(-t * t / 0.5));
                }
            }
        }

        protected override string Execute(string header, string argument)
        {
            string value = Answer(header, argument);
            if (value != null)
                Received.Add((header + " " + argument).Trim());
            return value;
        }

        private string Answer(string header, string argument)
        {
            switch (header)
            {
                case "CAL:STRT":
                    Calibrating = true;
                    Raise("ES", 4852, 0);
                    return "";
                case "CAL:STOP":
                    Calibrating = false;
                    return "";
                case "PREP":
                    Raise("EF", 129, 0);
                    return "";
                case "LGHT": LightOn = Number(argument, 0, 1) == 1; return "";
                case "LGHT?": return LightOn ? "1" : "0";
                case "TRAY:TYPE?": return "1,0";
                case "MONA:DOOR?": return "1";
                case "ACT:FDS?": return DelaySensorCounts.ToString(Invariant);
                case "PDDL?":
                    {
                        string volume;
                        return mDelayVolumes.TryGetValue(argument.Trim('"'), out volume) ? volume : "0,0";
                    }
                case "PDDL":
                    {
                        string[] parts = argument.Split(new[] { ',' }, 2);
                        mDelayVolumes[parts[0].Trim('"')] = parts.Length > 1 ? parts[1] : "0";
                        return "";
                    }
                default:
                    return null;
            }
        }

        /// <summary>Its needle is the expected one (4863).</summary>
        protected override IEnumerable<int> StateEvents()
        {
            yield return 4863;
        }

        protected override void TickModule(DateTime now)
        {
            lock (Sync)
            {
                // the sampler's valve going to bypass injects the plug
                if (Sampler != null && Sampler.Bypassed && !mBypassed)
                    mInjectedAt = now;
                mBypassed = Sampler != null && Sampler.Bypassed;
            }
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield return "LGHT " + (LightOn ? "1" : "0");
        }
    }
}
