// Stand-in for an LC instrument (see Program.cs): a level sensing module with six bottle plates,
// for the pump plug-in's level sensing calibration. Not part of the default stack; a caller adds
// it to StandInServer.Modules. Its readings follow from the weights put on the plates; the values
// are simple arithmetic, not a model of real hardware.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Level sensing: six bottle plates (load cells 1..6: L1..L3, R1..R3). A plate's ADC reads the
    /// empty plate's counts plus the load (g * 1000 / its sensitivity in mg a count); LOF n takes
    /// the reading now as the plate's zero. Its signal list (LIST "RAWD:SIG") has for each plate
    /// the weight LoadCell_n (signal n, g: the counts above zero times the plate's calibration
    /// LC:CALIB n,mg per count, LC:CALIB? n) and the counts above zero ADC_LC_n (signal 10 + n), on
    /// the signal monitor (RDSIGMON), which RAWD:SIGSTOR and RESULT:SIG also store and send;
    /// LC:USE:FILTER n,0|1 switches a plate's filter.
    /// </summary>
    public sealed class LevelSensingModule : StandInModule
    {
        private const int Plates = 6;
        private readonly double[] mLoad = new double[Plates + 1];
        private readonly double[] mZero = new double[Plates + 1];
        private readonly double[] mCalibration = Enumerable.Repeat(2.0, Plates + 1).ToArray();
        private readonly bool[] mFilter = Enumerable.Repeat(true, Plates + 1).ToArray();
        private string mStored = "", mSent = "";

        public LevelSensingModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            NotReadyBits = 0;
            Channels.Add(new ChannelDef("RDSIGMON", 4, 2048, 0, 0));
            Channels.Add(new ChannelDef("RAWD", 4, 8192, 0, 0));
        }

        /// <summary>The counts of an empty plate.</summary>
        public double EmptyCounts { get; set; } = 1500;

        /// <summary>The plates' true sensitivity, mg a count.</summary>
        public double Sensitivity { get; set; } = 2.4;

        public double Calibration(int plate)
        {
            return mCalibration[plate];
        }

        public bool Filtered(int plate)
        {
            return mFilter[plate];
        }

        /// <summary>The operator puts a weight (g) on a plate, or takes it off (0).</summary>
        public void PutWeight(int plate, double grams)
        {
            lock (Sync)
                mLoad[plate] = grams;
        }

        private double Counts(int plate)
        {
            return Math.Round(EmptyCounts + mLoad[plate] * 1000 / Sensitivity) - mZero[plate];
        }

        protected override double? SignalValue(int signal)
        {
            if (signal >= 1 && signal <= Plates)
                return Counts(signal) * mCalibration[signal] / 1000;
            if (signal >= 11 && signal <= 10 + Plates)
                return Counts(signal - 10);
            return null;
        }

        protected override int SignalCounts(int signal, out string unit)
        {
            unit = signal <= Plates ? "g" : "counts";
            return signal <= Plates ? 1000 : 1;
        }

        /// <summary>LIST "RAWD:SIG": a row for each signal, its id, name, unit, frequency (Hz) and 0 (not hidden).</summary>
        protected override IEnumerable<string> ListValues(string name)
        {
            if (name != "RAWD:SIG")
                return null;
            return new[] { "id,name,unit,frequency,hidden" }
                .Concat(Enumerable.Range(1, Plates).Select(n => n.ToString(Invariant) + ",\"LoadCell_" + n + "\",g,10,0"))
                .Concat(Enumerable.Range(1, Plates).Select(n => (10 + n).ToString(Invariant) + ",\"ADC_LC_" + n + "\",counts,10,0"));
        }

        protected override string Execute(string header, string argument)
        {
            string[] values = argument.Split(',').Select(v => v.Trim()).ToArray();
            switch (header)
            {
                case "LOF":
                    int plate = (int)Number(argument, 1, Plates);
                    mZero[plate] += Counts(plate);
                    return "";
                case "LC:CALIB?": return mCalibration[(int)Number(argument, 1, Plates)].ToString("0.000000000", Invariant);
                case "LC:CALIB":
                    if (values.Length != 2)
                        throw new ArgumentException(argument);
                    mCalibration[(int)Number(values[0], 1, Plates)] = Number(values[1], 0.001, 100);
                    return "";
                case "LC:USE:FILTER":
                    if (values.Length != 2)
                        throw new ArgumentException(argument);
                    mFilter[(int)Number(values[0], 1, Plates)] = Number(values[1], 0, 1) == 1;
                    return "";
                case "RAWD:SIGSTOR:SET": mStored = argument; return "";
                case "RAWD:SIGSTOR:REM": mStored = ""; return "";
                case "RAWD:SIGSTOR:GET": return mStored;
                case "RESULT:SIG:SET": mSent = argument; return "";
                case "RESULT:SIG:REM": mSent = ""; return "";
                case "RESULT:SIG:GET": return mSent;
                default: return null;
            }
        }

        protected override IEnumerable<string> HomeValues()
        {
            return Enumerable.Range(1, Plates).Select(n => "LC:CALIB " + n + "," + mCalibration[n].ToString("0.000000000", Invariant));
        }
    }
}
