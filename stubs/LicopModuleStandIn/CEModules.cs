// Stand-in for an LC instrument (see Program.cs): a CE instrument, the G7150A module and its
// G7151A detector, for the CE plug-in. They are not part of the default stack; a caller adds them
// to StandInServer.Modules before the program connects. Each keeps its settings and answers from
// them; not a model of real hardware.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// CE module: pressure control (PRSC 0 off, 1 on, 3 forced ready, 4 hold), the cassette
    /// temperature analysis flag, valves (VALVE:SWITCH n,0|1), the door and top cover simulation,
    /// the signal monitor (RAWD:CSIGMON:SET/REM, RAWD:SIGMON on RDSIGMON) and RSET, after which the
    /// vial handler initializes and reports ready (state event 15091).
    /// </summary>
    public sealed class CEModule : StandInModule
    {
        public const int VialHandlerReady = 15091;
        private const int VialHandlerInitializing = 4;

        public CEModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            NotReadyBits = 0;
            PressureControl = 1;
            Valves = new Dictionary<int, int>();
            MonitoredSignals = new int[0];
            Channels.Add(new ChannelDef("RDSIGMON", 4, 2048, 0, 0));
        }

        public int PressureControl { get; private set; }
        public int CassetteTemperatureAnalysis { get; set; }
        public Dictionary<int, int> Valves { get; private set; }
        public bool DoorSimulated { get; private set; }
        public bool TopCoverSimulated { get; private set; }
        public int[] MonitoredSignals { get; private set; }
        public bool SignalMonitorOn { get; private set; }
        public int Resets { get; private set; }

        protected override string Execute(string header, string argument)
        {
            switch (header)
            {
                case "PRSC":
                    int mode = (int)Number(argument, 0, 4);
                    if (mode == 2)
                        throw new ArgumentException(argument);
                    PressureControl = mode;
                    return "";
                case "PRSC?": return PressureControl.ToString(Invariant);
                case "CASSETTETEMPERATUREENABLEANALYSIS": CassetteTemperatureAnalysis = (int)Number(argument, 0, 1); return "";
                case "CASSETTETEMPERATUREENABLEANALYSIS?": return CassetteTemperatureAnalysis.ToString(Invariant);
                case "VALVE:SWITCH":
                    {
                        string[] values = argument.Split(',');
                        if (values.Length != 2)
                            throw new ArgumentException(argument);
                        Valves[(int)Number(values[0].Trim(), 0, 99)] = (int)Number(values[1].Trim(), 0, 1);
                        return "";
                    }
                case "VIALHANDLER:SIMULATEDOOR": DoorSimulated = Number(argument, 0, 1) == 1; return "";
                case "HIGHVOLTAGE:SIMULATETOPCOVER": TopCoverSimulated = Number(argument, 0, 1) == 1; return "";
                case "RAWD:CSIGMON:SET":
                    MonitoredSignals = argument.Split(',').Select(v => (int)Number(v.Trim(), 0, 999)).ToArray();
                    return "";
                case "RAWD:CSIGMON:REM": MonitoredSignals = new int[0]; return "";
                case "RAWD:SIGMON": SignalMonitorOn = Number(argument, 0, 1) == 1; return "";
                case "RSET":
                    Resets++;
                    SetNotReady(VialHandlerInitializing, true);
                    new System.Threading.Timer(_ =>
                    {
                        lock (Sync)
                        {
                            SetNotReady(VialHandlerInitializing, false);
                            Raise("ES", VialHandlerReady, 0);
                        }
                    }).Change(500, System.Threading.Timeout.Infinite);
                    return "";
                default: return null;
            }
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield return "PRSC " + PressureControl.ToString(Invariant);
        }
    }

    /// <summary>CE detector: the UV lamp (LAMP 0/1) and the signal monitor (RAWD:CSIGMON:SET/REM, RAWD:SIGMON).</summary>
    public sealed class CEDetectorModule : StandInModule
    {
        public CEDetectorModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            NotReadyBits = 0;
            MonitoredSignals = new int[0];
            Channels.Add(new ChannelDef("RDSIGMON", 4, 2048, 0, 0));
        }

        public bool LampOn { get; private set; }
        public int[] MonitoredSignals { get; private set; }
        public bool SignalMonitorOn { get; private set; }

        protected override string Execute(string header, string argument)
        {
            switch (header)
            {
                case "LAMP": LampOn = Number(argument, 0, 1) == 1; return "";
                case "LAMP?": return LampOn ? "1" : "0";
                case "RAWD:CSIGMON:SET":
                    MonitoredSignals = argument.Split(',').Select(v => (int)Number(v.Trim(), 0, 999)).ToArray();
                    return "";
                case "RAWD:CSIGMON:REM": MonitoredSignals = new int[0]; return "";
                case "RAWD:SIGMON": SignalMonitorOn = Number(argument, 0, 1) == 1; return "";
                default: return null;
            }
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield return "LAMP " + (LampOn ? "1" : "0");
        }
    }
}
