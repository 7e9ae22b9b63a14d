// Stand-in for an LC instrument (see Program.cs): the pump and the column heater of a Compact LC
// (1220), for the Compact LC plug-in. They are not part of the default stack; a caller adds them to
// StandInServer.Modules before the program connects. They keep their settings and answer from them;
// not a model of real hardware.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Compact LC pump: FLOW and PUMP 0/1 (state events 2104/2100), and the setup of its built-in
    /// degasser, DGAS:SETUP a,b,c (three whole numbers, a the calibration value times 100). While it
    /// pumps, its pressure is the flow times Resistance (bar per ml/min), its piston moves through a
    /// stroke (STRK, µl) each Stroke / (flow * 1000) minutes and the pressure ripples by 1 %; the
    /// degasser holds DegasserVacuum (psi). CBLT sets the solvent compressibility, COMP b,c,d the share of channel B (and C, D) in
    /// per cent. Actual values
    /// ACT:FLOW, PRES, RIPL, STRK, PUMP, PIST, VACM go on MO as MONI:STRT chooses them.
    /// KPRS:STRT bar,... holds that pressure (the flow follows it) until KPRS:STOP; the flow meets
    /// the column (Resistance) and a 4282 sampler's path (its FlowResistance; a leak there loses its
    /// FlowShare's rest before the column). FRMP sets the flow
    /// ramp, HIPR the upper pressure limit; command lists as StandInModule.CommandLists.cs. Its
    /// signal monitor (RDSIGMON) has signal 0, the pressure (bar), and 1, the piston position (µl).
    /// </summary>
    public sealed class CompactLCPumpModule : StandInModule
    {
        public CompactLCPumpModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            NotReadyBits = 0;
            DegasserSetup = new[] { 100, 100, 100 };
            Resistance = 40;
            Stroke = 20;
            Compressibility = 100;
            DegasserVacuum = 12.5;
            FlowRamp = 100;
            PressureLimit = 400;
            Channels.Add(new ChannelDef("RDSIGMON", 4, 2048, 0, 0));
        }

        /// <summary>A list comes in one command line.</summary>
        protected override ushort InputSize { get { return 1024; } }

        /// <summary>The pressure KPRS:STRT holds, null while the pump keeps its flow.</summary>
        public double? HeldPressure { get; private set; }
        public double FlowRamp { get; private set; }
        public double PressureLimit { get; private set; }

        /// <summary>What the flow meets: the column and the path of each 4282 sampler (bar per ml/min), less the share a sampler's leak loses.</summary>
        private double FlowResistance
        {
            get
            {
                List<AutosamplerModule> samplers = Server.Modules.OfType<AutosamplerModule>().Where(m => m.Type.Contains("4282")).ToList();
                return (Resistance + samplers.Sum(m => m.FlowResistance)) * samplers.Aggregate(1.0, (share, m) => share * m.FlowShare);
            }
        }

        /// <summary>The flow the pump delivers: the set flow, or while it holds a pressure the flow that gives it.</summary>
        private double ActualFlow
        {
            get { return !PumpOn ? 0 : HeldPressure != null ? Math.Min(10, HeldPressure.Value / FlowResistance) : Flow; }
        }

        public bool PumpOn { get; private set; }
        public double Flow { get; private set; }
        public int[] DegasserSetup { get; private set; }
        public double Resistance { get; set; }
        public double Stroke { get; private set; }
        public int Compressibility { get; private set; }
        public double DegasserVacuum { get; set; }
        /// <summary>The share of channel B in the flow, per cent (COMP).</summary>
        public double CompositionB { get; private set; }
        private readonly DateTime mStart = DateTime.UtcNow;

        private double Pressure { get { return ActualFlow * FlowResistance; } }

        /// <summary>The piston's place in its stroke, 0 (bottom) to 1 (top) and back, while the pump pumps.</summary>
        private double Piston
        {
            get
            {
                if (ActualFlow <= 0)
                    return 0;
                double strokes = (DateTime.UtcNow - mStart).TotalMinutes * ActualFlow * 1000 / Stroke;
                return 1 - Math.Abs(1 - 2 * (strokes - Math.Floor(strokes)));
            }
        }

        protected override string Execute(string header, string argument)
        {
            switch (header)
            {
                case "PUMP":
                    PumpOn = Number(argument, 0, 1) == 1;
                    Raise("ES", PumpOn ? 2104 : 2100, 0);
                    return "";
                case "PUMP?":
                case "ACT:PUMP?": return PumpOn ? "1" : "0";
                case "FLOW": Flow = Number(argument, 0, 10); return "";
                case "FLOW?": return Flow.ToString("0.000", Invariant);
                case "DGAS:SETUP":
                    {
                        string[] values = argument.Split(',');
                        if (values.Length != 3)
                            throw new ArgumentException(argument);
                        DegasserSetup = values.Select(v => (int)Number(v.Trim(), 0, 1000)).ToArray();
                        return "";
                    }
                case "DGAS:SETUP?": return string.Join(",", DegasserSetup.Select(v => v.ToString(Invariant)));
                case "STRK": Stroke = Number(argument, 20, 100); return "";
                case "STRK?": return Stroke.ToString("0", Invariant);
                case "CBLT": Compressibility = (int)Number(argument, 0, 150); return "";
                case "CBLT?": return Compressibility.ToString(Invariant);
                case "COMP":
                    CompositionB = Number(argument.Split(',')[0].Trim(), 0, 100);
                    return "";
                case "COMP?": return CompositionB.ToString("0.0", Invariant) + ",0,0";
                case "KPRS:STRT": HeldPressure = Number(argument.Split(',')[0].Trim(), 0, PressureLimit); return "";
                case "KPRS:STOP": HeldPressure = null; return "";
                case "FRMP": FlowRamp = Number(argument, 0, 100); return "";
                case "FRMP?": return FlowRamp.ToString("0.00", Invariant);
                case "HIPR": PressureLimit = Number(argument, 0, 600); return "";
                case "HIPR?": return PressureLimit.ToString("0", Invariant);
                default: return CommandList(header, argument);
            }
        }

        protected override IEnumerable<int> StateEvents()
        {
            yield return PumpOn ? 2104 : 2100;
        }

        protected override double? SignalValue(int signal)
        {
            return signal == 0 ? Pressure : signal == 1 ? Piston * Stroke : (double?)null;
        }

        protected override string Actuals()
        {
            lock (Sync)
                return string.Format(Invariant, "ACT:FLOW {0:0.000};ACT:PRES {1:0.00};ACT:RIPL {2:0.00};ACT:STRK {3:0};ACT:PUMP {4};ACT:PIST {5:0.000};ACT:VACM {6:0.00}",
                    ActualFlow, Pressure, PumpOn ? 1.0 : 0, Stroke, PumpOn ? 1 : 0, Piston, DegasserVacuum);
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield return "FLOW " + Flow.ToString("0.000", Invariant);
            yield return "STRK " + Stroke.ToString("0", Invariant);
        }
    }

    /// <summary>
    /// Compact LC column heater (G4283A): THRM 0/1 switches it (on: state event 2800; off, the
    /// module is not ready), TEMP the set point; its left (ACT:TEMP) and right (ACT:~RTMP) heat
    /// exchangers move towards the set point (off: towards Ambient) by Rate °C a second. The
    /// two-point calibrations of both sides, L2PC / R2PC "set1,measured1,set2,measured2", are kept,
    /// and so is LRDD, the difference of the two sides it allows. Its signal monitor (RDSIGMON)
    /// has signal 0, the left, and 1, the right temperature; a step of RAWD:SIGMON:TIME is 500 ms.
    /// </summary>
    public sealed class CompactLCHeaterModule : StandInModule
    {
        private const int HeaterOff = 2;
        private DateTime mLastTick = DateTime.UtcNow;

        public CompactLCHeaterModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            NotReadyBits = HeaterOff;
            Ambient = 25;
            Rate = 0.5;
            SetPoint = 40;
            Temperatures = new[] { Ambient, Ambient };
            Calibrations = new string[2];
            Channels.Add(new ChannelDef("RDSIGMON", 4, 2048, 0, 0));
        }

        public bool HeaterOn { get; private set; }
        public double SetPoint { get; private set; }
        public double Ambient { get; set; }
        public double Rate { get; set; }
        public double[] Temperatures { get; private set; }
        public string[] Calibrations { get; private set; }
        public double SideDifference { get; private set; }

        protected override int SampleTimeStep { get { return 500; } }

        protected override double? SignalValue(int signal)
        {
            return signal == 0 || signal == 1 ? Temperatures[signal] : (double?)null;
        }

        protected override string Execute(string header, string argument)
        {
            switch (header)
            {
                case "THRM":
                    HeaterOn = Number(argument, 0, 1) == 1;
                    SetNotReady(HeaterOff, !HeaterOn);
                    if (HeaterOn)
                        Raise("ES", 2800, 0);
                    return "";
                case "THRM?":
                case "ACT:THRM?": return HeaterOn ? "1" : "0";
                case "TEMP": SetPoint = Number(argument, 5, 80); return "";
                case "TEMP?": return SetPoint.ToString("0.00", Invariant);
                case "ACT:TEMP?": return Temperatures[0].ToString("0.00", Invariant);
                case "ACT:~RTMP?": return Temperatures[1].ToString("0.00", Invariant);
                case "L2PC": Calibrations[0] = TwoPoints(argument); return "";
                case "R2PC": Calibrations[1] = TwoPoints(argument); return "";
                case "LRDD": SideDifference = Number(argument, 0, 10); return "";
                case "LRDD?": return SideDifference.ToString("0.00", Invariant);
                case "L2PC?": return Calibrations[0] ?? "";
                case "R2PC?": return Calibrations[1] ?? "";
                default: return null;
            }
        }

        private static string TwoPoints(string argument)
        {
            string[] values = argument.Split(',');
            if (values.Length != 4)
                throw new ArgumentException(argument);
            return string.Join(",", values.Select(v => Number(v.Trim(), 0, 100).ToString(Invariant)));
        }

        protected override void TickModule(DateTime now)
        {
            lock (Sync)
            {
                double step = Rate * (now - mLastTick).TotalSeconds;
                mLastTick = now;
                double target = HeaterOn ? SetPoint : Ambient;
                for (int side = 0; side < 2; side++)
                    Temperatures[side] = Math.Abs(target - Temperatures[side]) <= step ? target : Temperatures[side] + Math.Sign(target - Temperatures[side]) * step;
            }
        }

        protected override string Actuals()
        {
            lock (Sync)
                return "ACT:TEMP " + Temperatures[0].ToString("0.00", Invariant) + ";ACT:~RTMP " + Temperatures[1].ToString("0.00", Invariant);
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield return "TEMP " + SetPoint.ToString("0.00", Invariant);
        }
    }
}
