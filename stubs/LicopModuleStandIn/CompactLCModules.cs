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
    /// degasser, DGAS:SETUP a,b,c (three whole numbers, a the calibration value times 100).
    /// </summary>
    public sealed class CompactLCPumpModule : StandInModule
    {
        public CompactLCPumpModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            NotReadyBits = 0;
            DegasserSetup = new[] { 100, 100, 100 };
        }

        public bool PumpOn { get; private set; }
        public double Flow { get; private set; }
        public int[] DegasserSetup { get; private set; }

        protected override string Execute(string header, string argument)
        {
            switch (header)
            {
                case "PUMP":
                    PumpOn = Number(argument, 0, 1) == 1;
                    Raise("ES", PumpOn ? 2104 : 2100, 0);
                    return "";
                case "PUMP?": return PumpOn ? "1" : "0";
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
                default: return null;
            }
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield return "FLOW " + Flow.ToString("0.000", Invariant);
        }
    }

    /// <summary>
    /// Compact LC column heater (G4283A): THRM 0/1 switches it (on: state event 2800; off, the
    /// module is not ready), TEMP the set point; its left (ACT:TEMP) and right (ACT:~RTMP) heat
    /// exchangers move towards the set point (off: towards Ambient) by Rate °C a second. The
    /// two-point calibrations of both sides, L2PC / R2PC "set1,measured1,set2,measured2", are kept.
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
        }

        public bool HeaterOn { get; private set; }
        public double SetPoint { get; private set; }
        public double Ambient { get; set; }
        public double Rate { get; set; }
        public double[] Temperatures { get; private set; }
        public string[] Calibrations { get; private set; }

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
