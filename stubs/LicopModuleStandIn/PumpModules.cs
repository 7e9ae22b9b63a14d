// Stand-in for an LC instrument (see Program.cs): a binary pump and a FlexCube, for the pump and
// FlexCube plug-ins. They are not part of the default stack; a caller adds them to
// StandInServer.Modules before the program connects. Each keeps its settings and answers from
// them; the values are simple physics, not a model of real hardware.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Binary pump: two channels (A, B) with flow, composition (% B), pressure limits, the
    /// closed-loop bandwidth of each channel (CCBL), a solvent selection valve (SSVA/SSVB, 0 or 1)
    /// and a solvent compressibility table for each: seven values (CTx1..CTx3), the thermal
    /// expansion (CTHx FRO,FDEL,FDR) and the solvent's name (CTxN). PUMP 1 switches it on (state
    /// events 2101, 2104; a prep pump 28003), PUMP 0 off (2100; 28001). A wet leak sensor (Leak) keeps it in
    /// error (64) through CLER. Several commands may come in one message, separated by ';'.
    /// </summary>
    public sealed partial class BinaryPumpModule : StandInModule
    {
        private const double BarPerFlow = 100.0;
        private const int LeakError = 64;
        private readonly Dictionary<char, SolventTable> mTables = new Dictionary<char, SolventTable>
        {
            { 'A', new SolventTable("Water") },
            { 'B', new SolventTable("Water") }
        };

        public BinaryPumpModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            Options = "SSV";
            HighPressureLimit = 400;
            ClosedLoop = new[] { "0", "0" };
            SelectionValve = new[] { 0, 0 };
            NotReadyBits = 0;
            AddCalibrationLists();
            Channels.Add(new ChannelDef("RD", 8, 2048, 0, 0));
            // A Compact LC (1220) and a 1290 pump (binary or quaternary) offer the signal monitor (see PumpModules.Scripts.cs); a 1290 binary pump goes up to 1200 bar.
            if (System.Text.RegularExpressions.Regex.IsMatch(type, "^[GK](428[01]|4220|4204|7104|7131)"))
                Channels.Add(new ChannelDef("RDSIGMON", 4, 2048, 0, 0));
        }

        public bool PumpOn { get; private set; }

        /// <summary>Whether the pump is initialized; else it is not ready (bit 1), as right after it is switched on.</summary>
        public bool Initialized
        {
            get { return (NotReadyBits & NotInitialized) == 0; }
            set { lock (Sync) SetNotReady(NotInitialized, !value); }
        }

        /// <summary>The leak sensor is wet (Leak): the pump is in error, which CLER cannot clear.</summary>
        public bool Leaking { get; private set; }

        protected override bool Faulted { get { return Leaking; } }

        /// <summary>Solvent reaches the leak sensor: the pump stops and reports the leak (error 64).</summary>
        public void Leak()
        {
            lock (Sync)
            {
                Leaking = true;
                PumpOn = false;
                RaiseError(LeakError, 0);
            }
        }

        public double Flow { get; private set; }
        public double Composition { get; private set; }
        public double HighPressureLimit { get; private set; }
        public double LowPressureLimit { get; private set; }
        public string[] ClosedLoop { get; private set; }
        public int[] SelectionValve { get; private set; }
        /// <summary>
        /// The outlet valve (~OV): 0 to the column, 2 closed, which leaves the pump the path to a
        /// multisampler's meter: it then reads the meter's pressure.
        /// </summary>
        public int OutletValve { get; private set; }
        /// <summary>
        /// The valve of a 1290 quaternary pump (G4204, G7104, G7131): VAPO p,minutes sets position p,
        /// VAPO:STOP 0; at 4 it closes the outlet as ~OV 2 does.
        /// </summary>
        public int VaporValve { get; private set; }
        private bool IsQuaternary1290 { get { return System.Text.RegularExpressions.Regex.IsMatch(Type, "^[GK](4204|7104|7131)"); } }
        /// <summary>The outlet to the column is closed (~OV 2 or VAPO 4): the pump reads a multisampler's meter.</summary>
        public bool OutletClosed { get { return OutletValve == 2 || VaporValve == 4; } }
        /// <summary>Through the restriction (the outlet open, no blank nut) the flow less the leak (LeakFlow) makes the pressure; none while the purge valve is open.</summary>
        public double Pressure { get { return OutletClosed ? Server.Modules.OfType<MultisamplerModule>().Select(m => m.MeterPressure).DefaultIfEmpty(0).Max() : PumpOn && !PurgeValveOpen ? KeptPressure ?? (Blocked ? mBuiltPressure : Math.Max(0, Flow - LeakFlow) * BarPerFlow) : 0; } }
        /// <summary>The valve mode of a capillary pump: 0 normal, 1 micro, 2 test (events 2116..2118).</summary>
        public int Mode { get; private set; }
        /// <summary>The constant pressure (IPRC) in bar; null while it is off.</summary>
        public double? ConstantPressure { get; private set; }

        /// <summary>
        /// The operator parks the pump head at the module to exchange it (nothing the program sends
        /// does it): only with the pump off; event 22440 tells it. False while the pump runs.
        /// </summary>
        public bool ParkHead()
        {
            if (PumpOn)
                return false;
            Raise("ES", 22440, 0);
            return true;
        }

        /// <summary>The heads a prep pump parked (PARK), in order: AL, AR, BL, BR.</summary>
        public List<string> ParkedHeads { get; } = new List<string>();

        /// <summary>The compressibility table of a channel ('A' or 'B').</summary>
        public SolventTable Table(char channel)
        {
            return mTables[channel];
        }

        protected override string Execute(string header, string argument)
        {
            int more = argument.IndexOf(';');
            if (more >= 0)
            {
                // The rest of the message: the next commands, run in order after this one.
                string rest = argument.Substring(more + 1);
                string value = Execute(header, argument.Substring(0, more));
                foreach (string command in rest.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string trimmed = command.Trim();
                    int space = trimmed.IndexOf(' ');
                    if (Execute((space < 0 ? trimmed : trimmed.Substring(0, space)).ToUpperInvariant(), space < 0 ? "" : trimmed.Substring(space + 1).Trim()) == null)
                        return null;
                }
                return value;
            }
            // CTA1..CTA3, CTAN (name) and CTHA (thermal expansion) of channel A, the same for B.
            if (header.StartsWith("CTH") && (header == "CTHA" || header == "CTHB" || header == "CTHA?" || header == "CTHB?"))
                return header.Length == 4 ? SetTable(header[3], 'H', argument) : TableValue(header[3], 'H');
            if (header.Length == 4 && header.StartsWith("CT") && (header[2] == 'A' || header[2] == 'B') && "123N".IndexOf(header[3]) >= 0)
                return SetTable(header[2], header[3], argument);
            if (header.Length == 5 && header.StartsWith("CT") && header[4] == '?' && (header[2] == 'A' || header[2] == 'B'))
                return TableValue(header[2], header[3]);
            switch (header)
            {
                case "PUMP":
                    bool wasOn = PumpOn;
                    PumpOn = Number(argument, 0, 1) == 1;
                    // Switched on from off, it initializes first (2101); a prep pump (G7161) tells its states as 28003 (on) and 28001 (off).
                    if (PumpOn && !wasOn && !Type.Contains("7161"))
                        Raise("ES", 2101, 0);
                    Raise("ES", Type.Contains("7161") ? (PumpOn ? 28003 : 28001) : PumpOn ? 2104 : 2100, 0);
                    return "";
                case "PUMP?": return PumpOn ? "1" : "0";
                case "~OV": OutletValve = (int)Number(argument, 0, 2); return "";
                case "VAPO":
                    if (!IsQuaternary1290) return null;
                    VaporValve = (int)Number(argument.Split(',')[0], 1, 8);
                    return "";
                case "VAPO:STOP":
                    if (!IsQuaternary1290) return null;
                    VaporValve = 0;
                    return "";
                case "SSV": Number(argument, 0, 1); return "";
                case "PARK":
                    // A prep pump parks a head (PARK 'HeadAL') only while it is off: event 28228, else 28229.
                    if (!PumpOn)
                        ParkedHeads.Add(argument.Trim('\'', '"').Substring(4));
                    Raise("ES", PumpOn ? 28229 : 28228, 0);
                    return "";
                case "FLOW":
                    Flow = Number(argument, 0, 10);
                    if (Pressure > HighPressureLimit)
                    {
                        long pressure = (long)Pressure;
                        Flow = 0;
                        RaiseError(2011, pressure);
                    }
                    return "";
                case "FLOW?": return Flow.ToString("0.000", Invariant);
                // the B share; -1 (off) is pure A, as the program's channel selection sends it
                case "COMP": Composition = Math.Max(0, Number(argument.Split(',')[0], -1, 100)); return "";
                case "COMP?": return Composition.ToString("0.0", Invariant);
                case "HIPR": HighPressureLimit = Number(argument, 0, Type.Contains("4220") ? 1200 : 600); return "";
                case "HIPR?": return HighPressureLimit.ToString("0.0", Invariant);
                case "LOPR": LowPressureLimit = Number(argument, 0, 600); return "";
                case "LOPR?": return LowPressureLimit.ToString("0.0", Invariant);
                case "PRES?":
                case "ACT:PRES?": return Pressure.ToString("0.0", Invariant);
                case "ACT:FLOW?": return (PumpOn ? Flow : 0).ToString("0.000", Invariant);
                case "CCBL":
                    {
                        string[] values = argument.Split(',').Select(v => v.Trim()).ToArray();
                        if (values.Length != 2)
                            throw new ArgumentException(argument);
                        for (int i = 0; i < 2; i++)
                            Number(values[i], -2, 1000);
                        ClosedLoop = values;
                        return "";
                    }
                case "CCBL?": return ClosedLoop[0] + "," + ClosedLoop[1];
                case "SSVA": SelectionValve[0] = (int)Number(argument, 0, 1); return "";
                case "SSVB": SelectionValve[1] = (int)Number(argument, 0, 1); return "";
                case "SSVA?": return SelectionValve[0].ToString(Invariant);
                case "SSVB?": return SelectionValve[1].ToString(Invariant);
                case "MODE":
                    Mode = (int)Number(argument, 0, 2);
                    Raise("ES", 2116 + Mode, 0);
                    return "";
                case "MODE?": return Mode.ToString(Invariant);
                case "IPRC":
                    if (argument.Length == 0)
                        ConstantPressure = null;
                    else
                    {
                        // -1 keeps the pressure the pump has now.
                        double pressure = Number(argument, -1, 400);
                        ConstantPressure = pressure == -1 ? Pressure : pressure;
                    }
                    return "";
                case "IPRC?": return ConstantPressure.HasValue ? ConstantPressure.Value.ToString("0.0", Invariant) : "";
                default: return Script(header, argument);
            }
        }

        private string SetTable(char channel, char part, string argument)
        {
            SolventTable table = mTables[channel];
            if (part == 'N')
            {
                table.Name = argument.Trim().Trim('"');
                return "";
            }
            double[] values = argument.Split(',').Select(v => Number(v.Trim(), -100000, 100000)).ToArray();
            switch (part)
            {
                case '1':
                case '2':
                    if (values.Length != 3)
                        throw new ArgumentException(argument);
                    Array.Copy(values.Select(v => (int)v).ToArray(), 0, table.Compress, part == '1' ? 0 : 3, 3);
                    return "";
                case '3':
                    if (values.Length != 1)
                        throw new ArgumentException(argument);
                    table.Compress[6] = (int)values[0];
                    return "";
                default:
                    if (values.Length != 3)
                        throw new ArgumentException(argument);
                    table.ThermalExpansion = values;
                    return "";
            }
        }

        private string TableValue(char channel, char part)
        {
            SolventTable table = mTables[channel];
            switch (part)
            {
                case 'N': return Quote(table.Name);
                case '1': return string.Join(",", table.Compress.Take(3));
                case '2': return string.Join(",", table.Compress.Skip(3).Take(3));
                case '3': return table.Compress[6].ToString(Invariant);
                case 'H': return string.Join(",", table.ThermalExpansion.Select(v => v.ToString(Invariant)));
                default: return null;
            }
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield return "FLOW " + Flow.ToString("0.000", Invariant);
            yield return "COMP " + Composition.ToString("0.0", Invariant);
            yield return "HIPR " + HighPressureLimit.ToString("0.0", Invariant);
        }

        /// <summary>A channel's solvent compressibility table.</summary>
        public sealed class SolventTable
        {
            public SolventTable(string name)
            {
                Name = name;
                Compress = new int[7];
                ThermalExpansion = new double[3];
            }

            public string Name { get; set; }
            public int[] Compress { get; private set; }
            public double[] ThermalExpansion { get; set; }
        }
    }

    /// <summary>
    /// FlexCube: two valves (VLVn:POS, ACT:VLVn:POS?, positions 1..12), the solvent selection of
    /// each (SSVA/SSVB, 0..3) and a purge pump (PPMP 0/1, its flow PPMP:FLOW in ml/min). Its heater
    /// part: THRM 1 switches the heater on (event 2800), TEMP/RTMP set the left and right
    /// temperatures, which the actual temperatures follow at once; L2PC/R2PC take a two-point
    /// calibration (set, measured, set, measured) per side.
    /// </summary>
    public sealed class FlexCubeModule : StandInModule
    {
        public FlexCubeModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            ValvePosition = new[] { 1, 1 };
            SolventChannel = new[] { 0, 0 };
            PurgeFlow = 1.0;
            Temperature = new[] { 25.0, 25.0 };
            Calibration = new string[2];
            NotReadyBits = 0;
        }

        public int[] ValvePosition { get; private set; }
        public int[] SolventChannel { get; private set; }
        public bool PurgePumpOn { get; private set; }
        public double PurgeFlow { get; private set; }
        public bool HeaterOn { get; private set; }
        /// <summary>How often the heater was switched on.</summary>
        public int HeaterSwitchOns { get; private set; }
        /// <summary>The left and right temperatures (°C).</summary>
        public double[] Temperature { get; private set; }
        /// <summary>The left and right two-point calibrations as sent, null until one is sent.</summary>
        public string[] Calibration { get; private set; }

        protected override string Execute(string header, string argument)
        {
            switch (header)
            {
                case "VLV1:POS": ValvePosition[0] = (int)Number(argument, 1, 12); return "";
                case "VLV2:POS": ValvePosition[1] = (int)Number(argument, 1, 12); return "";
                case "ACT:VLV1:POS?": return ValvePosition[0].ToString(Invariant);
                case "ACT:VLV2:POS?": return ValvePosition[1].ToString(Invariant);
                case "SSVA": SolventChannel[0] = (int)Number(argument, 0, 3); return "";
                case "SSVB": SolventChannel[1] = (int)Number(argument, 0, 3); return "";
                case "SSVA?": return SolventChannel[0].ToString(Invariant);
                case "SSVB?": return SolventChannel[1].ToString(Invariant);
                case "PPMP": PurgePumpOn = Number(argument, 0, 1) == 1; return "";
                case "ACT:PPMP?": return PurgePumpOn ? "1" : "0";
                case "PPMP:FLOW": PurgeFlow = Number(argument, 0.001, 4.0); return "";
                case "PPMP:FLOW?": return PurgeFlow.ToString("0.000", Invariant);
                case "NEED:PPMP?": return "1";
                case "THRM":
                    HeaterOn = Number(argument, 0, 1) == 1;
                    if (HeaterOn)
                    {
                        HeaterSwitchOns++;
                        Raise("ES", 2800, 0);
                    }
                    return "";
                case "THRM?":
                case "ACT:THRM?": return HeaterOn ? "1" : "0";
                case "SEP": Number(argument, 0, 1); return "";
                case "TEMP": Temperature[0] = Number(argument, 4, 100); return "";
                case "RTMP": Temperature[1] = Number(argument, 4, 100); return "";
                case "TEMP?":
                case "ACT:TEMP?": return Temperature[0].ToString("0.00", Invariant);
                case "RTMP?":
                case "ACT:RTMP?": return Temperature[1].ToString("0.00", Invariant);
                case "L2PC": Calibration[0] = TwoPoints(argument); return "";
                case "R2PC": Calibration[1] = TwoPoints(argument); return "";
                case "L2PC?": return Calibration[0] ?? "";
                case "R2PC?": return Calibration[1] ?? "";
                default: return null;
            }
        }

        private static string TwoPoints(string argument)
        {
            double[] values = argument.Split(',').Select(v => Number(v.Trim(), 0, 200)).ToArray();
            if (values.Length != 4)
                throw new ArgumentException(argument);
            return string.Join(",", values.Select(v => v.ToString(CultureInfo.InvariantCulture)));
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield return "TEMP " + Temperature[0].ToString("0.00", Invariant);
            yield return "RTMP " + Temperature[1].ToString("0.00", Invariant);
        }

        protected override string Actuals()
        {
            lock (Sync)
                return string.Format(Invariant, "ACT:TEMP {0:0.00};ACT:RTMP {1:0.00};ACT:PRES {2:0.0}", Temperature[0], Temperature[1], PurgePumpOn ? PurgeFlow * 10 : 0);
        }
    }
}
