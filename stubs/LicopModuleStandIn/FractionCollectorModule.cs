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
    /// PREP gets it ready for a run (event 129, then ready 109); RSET resets it, not while it collects:
    /// it initializes (not ready, bit 2) with its arm going home, then reports 129; STRT runs it for its stop time (STPT,
    /// a method setpoint as the others of MethodSetpoints; states 110, then 111), STOP ends the run;
    /// LGHT 0/1/2 the indoor light (2 on while it collects);
    /// TRAY:TYPE? its two trays (a well-plate tray left); MONA:DOOR? (1 closed); the delay volume it
    /// keeps for a detector (PDDL "detector",time,volume, refused during a run; PDDL? in
    /// FractionCollectorModule.Cluster.cs) in µl; DelaySensorCounts
    /// (ACT:FDS?) the sensor: a resting level, plus a peak while an injected plug passes, TubingVolume
    /// µl (at Pump's flow) after the Sampler injected (its valve to bypass). Its raw signal N (RAWS
    /// bit 13) is the delay sensor: RAWD:STRT streams it as a raw subtract stream (RD RSB, the run
    /// time of its first point in ms, 0 outside a run) and the sensor's level (RN LEV); a SensorError ends the stream on an error
    /// record (RD ERR with the code).
    /// </summary>
    public sealed partial class FractionCollectorModule : StandInModule
    {
        private const int Resting = 400;
        private const int Initializing = 2;
        private readonly Dictionary<string, string> mDelayVolumes = new Dictionary<string, string>();
        private bool mBypassed;
        private DateTime? mInjectedAt;
        private DateTime? mRunStart;
        private bool mErrorSent;
        private bool mLevelPending;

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
        /// <summary>The delay sensor fails with this error code (0: it works).</summary>
        public int SensorError { get; set; }
        /// <summary>It is booting with its door open (not ready, bit 9) until this is cleared.</summary>
        public bool BootingDoorOpen { set { lock (Sync) SetNotReady(0x200, value); } }

        /// <summary>The delay sensor now: the resting level, and a peak once the plug arrives.</summary>
        public int DelaySensorCounts
        {
            get
            {
                return Resting + (int)(5000 * PlugAt(DateTime.UtcNow, TubingVolume));
            }
        }

        /// <summary>
        /// The share (0 to 1) of the injected plug at a time, the given volume (µl) downstream of the
        /// sampler: it arrives once the pump has pushed that volume through since the injection.
        /// </summary>
        public double PlugAt(DateTime time, double volume)
        {
            lock (Sync)
            {
                if (mInjectedAt == null || Pump == null || Pump.Flow <= 0)
                    return 0;
                double arrival = volume / (Pump.Flow * 1000.0 / 60.0);
                double t = (time - mInjectedAt.Value).TotalSeconds - arrival;
                return Math.Exp(-t * t / 0.5);
            }
        }

        protected override int? RawValue(int signal, int point)
        {
            return signal == 13 ? Resting + (int)(5000 * PlugAt(RawPointTime(point), TubingVolume)) : (int?)null;
        }

        protected override string RawStreamHeader()
        {
            mErrorSent = false;
            mLevelPending = true;
            return SubtractHeader("RSB", mRunStart == null ? 0 : (long)(DateTime.UtcNow - mRunStart.Value).TotalMilliseconds);
        }

        protected override IDictionary<string, string> MethodSetpoints()
        {
            var setpoints = new Dictionary<string, string> { { "STPT", "1.00" }, { "RAWF", "0,0" } };
            foreach (string name in new[] { "POST", "REMC", "TOUT", "SCHE", "ORDE", "FPOS", "FUNI", "FARE", "ALTP", "ALTS", "OVER", "OPOS", "OPOP", "QUAD",
                "OVRC", "OPRC", "PRPR", "POPR", "DRSF", "VCAP", "ABLO", "PDEP", "OTSU", "DIBO", "VOWP", "STBY", "RVOL" })
                setpoints[name] = "0";
            return setpoints;
        }

        protected override string Execute(string header, string argument)
        {
            string value = Answer(header, argument) ?? PlateAnswer(header, argument);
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
                case "RSET":
                    if (mRunStart != null)
                        throw new InvalidOperationException();
                    SetNotReady(Initializing, true);
                    NeedleAt = "HOME";
                    PlateLater(500, () =>
                    {
                        SetNotReady(Initializing, false);
                        Raise("EF", 129, 0);
                    });
                    return "";
                case "LGHT": LightOn = Number(argument, 0, 2) != 0; return "";
                case "STRT":
                    mRunStart = DateTime.UtcNow;
                    Raise("ES", 110, 0);
                    return "";
                case "STOP":
                    EndRun();
                    return "";
                case "LGHT?": return LightOn ? "1" : "0";
                case "TRAY:TYPE?": return Trays;
                case "MONA:DOOR?": return "1";
                case "ACT:FDS?": return DelaySensorCounts.ToString(Invariant);
                case "PDDL":
                    {
                        // not while it collects
                        if (mRunStart != null)
                            throw new InvalidOperationException();
                        string[] parts = argument.Split(new[] { ',' }, 2);
                        mDelayVolumes[parts[0].Trim('"')] = parts.Length > 1 ? parts[1] : "0";
                        return "";
                    }
                default:
                    return Cluster(header, argument);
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
                double stopTime;
                if (mRunStart != null && double.TryParse(MethodSetpoint("STPT"), System.Globalization.NumberStyles.Float, Invariant, out stopTime) && now - mRunStart.Value >= TimeSpan.FromMinutes(stopTime))
                    EndRun();
                if (mLevelPending && RawDataRunning)
                {
                    mLevelPending = false;
                    Server.SendToAll(this, "RD", System.Text.Encoding.ASCII.GetBytes("RN LEV 0001 " + DelaySensorCounts.ToString(Invariant)));
                }
                if (SensorError != 0 && RawDataRunning && !mErrorSent)
                {
                    mErrorSent = true;
                    Server.SendToAll(this, "RD", System.Text.Encoding.ASCII.GetBytes(string.Format(Invariant, "RD ERR  {0:D10}", SensorError)));
                }
            }
        }

        private void EndRun()
        {
            if (mRunStart == null)
                return;
            mRunStart = null;
            Raise("ES", 111, 0);
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield return "LGHT " + (LightOn ? "1" : "0");
        }
    }
}
