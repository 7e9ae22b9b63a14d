// Stand-in for an LC instrument (see Program.cs): the pump of a Compact LC (1220), for the
// Compact LC plug-in. It is not part of the default stack; a caller adds it to
// StandInServer.Modules before the program connects. It keeps its settings and answers from them;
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
}
