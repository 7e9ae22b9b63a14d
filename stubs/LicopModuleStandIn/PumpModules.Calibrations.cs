// Stand-in (see Program.cs): the binary pump's own calibration programs, which a controller starts
// as command lists of negative number (STRS -49, -47, -50) and reads back from its diagnosis buffers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Its built-in lists: -49 measures the elasticity of the channel that delivers (COMP 0: A, 100:
    /// B) at 100..600 bar, each step through the restriction capillary (FLOW p/100, 100 bar a ml/min)
    /// ending in event 300/1201..1206, then 300/1210 (300/1200 when a pressure was not reached, as a
    /// leak keeps it short);
    /// -47 conditions the solvent (flow up and down); -50 measures the solvent's compressibility at
    /// 0..600 bar (300/1221..1227) and its thermal expansion, then 300/1230 (1220 failed). The
    /// results stand in the diagnosis buffers EPTN ("drive,pressure,result,elasticity,error"), SCTN
    /// ("drive,pressure,result,compressibility,error") and STTN ("drive,pressure,result,volume,
    /// duration,error"), computed from the channel's Elasticity (counts at 0 bar, 2 fewer a 100
    /// bar), Compressibility (1e-6/bar) and ThermalExpansion. ELST:TAB n,e1..e6 sets channel n's
    /// elasticity table.
    /// </summary>
    public sealed partial class BinaryPumpModule
    {
        private const int StepSeconds = 30;
        private readonly Dictionary<string, List<string>> mCalibrationBuffers = new Dictionary<string, List<string>>();

        /// <summary>The elasticity of channels A and B at 0 bar (counts).</summary>
        public int[] Elasticity { get; } = { 130, 124 };
        /// <summary>The compressibility of the solvent in channels A and B (1e-6/bar).</summary>
        public double[] Compressibility { get; } = { 46, 46 };
        /// <summary>The thermal expansion of the solvent in channels A and B.</summary>
        public double[] ThermalExpansion { get; } = { 0.1, 0.1 };
        /// <summary>The elasticity tables of channels A and B (ELST:TAB), null until set.</summary>
        public int[][] ElasticityTable { get; } = new int[2][];

        private void AddCalibrationLists()
        {
            List<string> elasticity = new List<string> { "ISEQ CAL:CLR" };
            for (int step = 1; step <= 6; step++)
                elasticity.AddRange(new[] { "ISEQ FLOW " + step, "WAIT " + StepSeconds, "ISEQ CAL:ELST " + step * 100, "EVNT " + (1200 + step) });
            elasticity.AddRange(new[] { "ISEQ CAL:END 1210,1200", "ISEQ FLOW 1" });
            CommandLists[-49] = elasticity;
            CommandLists[-47] = new List<string> { "ISEQ FLOW 6", "WAIT " + StepSeconds, "ISEQ FLOW 1", "WAIT " + StepSeconds, "ISEQ FLOW 6", "WAIT " + StepSeconds, "ISEQ FLOW 1" };
            List<string> solvent = new List<string> { "ISEQ CAL:CLR" };
            for (int step = 0; step <= 6; step++)
                solvent.AddRange(new[] { "ISEQ FLOW " + step, "WAIT " + StepSeconds, "ISEQ CAL:CMPR " + step * 100, "EVNT " + (1221 + step) });
            solvent.AddRange(new[] { "ISEQ CAL:THRM", "ISEQ CAL:END 1230,1220", "ISEQ FLOW 1" });
            CommandLists[-50] = solvent;
        }

        /// <summary>The calibration commands of the built-in lists and ELST:TAB; null for another command.</summary>
        private string Calibration(string header, string argument)
        {
            int drive = Composition < 50 ? 0 : 1;
            switch (header)
            {
                case "CAL:CLR":
                    mCalibrationBuffers.Clear();
                    return "";
                case "CAL:ELST":
                case "CAL:CMPR":
                    {
                        double pressure = Number(argument, 0, 600);
                        int result = PumpOn && Math.Abs(Pressure - pressure) < 5 ? 0 : 1;
                        string value = header == "CAL:ELST"
                            ? (Elasticity[drive] - 2 * pressure / 100).ToString("0", Invariant)
                            : (Compressibility[drive] * 25 * (1 - pressure / 2000)).ToString("0", Invariant);
                        Buffer(header == "CAL:ELST" ? "EPTN" : "SCTN").Add(string.Format(Invariant, "{0},{1:0},{2},{3},0.0", drive, pressure, result, value));
                        return "";
                    }
                case "CAL:THRM":
                    Buffer("STTN").Add(string.Format(Invariant, "{0},{1:0},{2},{3:0.000},2,0", drive, Pressure, PumpOn ? 0 : 1, ThermalExpansion[drive]));
                    return "";
                case "CAL:END":
                    {
                        string[] codes = argument.Split(',');
                        bool failed = mCalibrationBuffers.Values.SelectMany(lines => lines).Any(line => line.Split(',')[2] != "0");
                        Raise("EV", 300, (long)Number(codes[failed ? 1 : 0], 0, 99999));
                        return "";
                    }
                case "ELST:TAB":
                    {
                        int[] values = argument.Split(',').Select(v => (int)Number(v.Trim(), -100000, 100000)).ToArray();
                        if (values.Length != 7 || values[0] < 0 || values[0] > 1)
                            throw new ArgumentException(argument);
                        ElasticityTable[values[0]] = values.Skip(1).ToArray();
                        return "";
                    }
                default:
                    return null;
            }
        }

        private List<string> Buffer(string name)
        {
            List<string> lines;
            if (!mCalibrationBuffers.TryGetValue(name, out lines))
                mCalibrationBuffers[name] = lines = new List<string>();
            return lines;
        }

        /// <summary>A calibration buffer (DIAG:LIST "EPTN", "SCTN", "STTN") of the last calibration, one line a step.</summary>
        protected override string TestText(string name)
        {
            lock (Sync)
            {
                List<string> lines;
                return mCalibrationBuffers.TryGetValue(name, out lines) ? string.Join("", lines.Select(l => l + "\n")) : null;
            }
        }
    }
}
