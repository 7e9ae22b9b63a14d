// Stand-in for an LC instrument (see Program.cs): the Chip Cube (G4240A) and its nano pump
// (G2226A), for the Chip Cube plug-in. They are not part of the default stack; a caller adds them
// to StandInServer.Modules before the program connects. They keep their settings and answer from
// them; not a model of real hardware.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Chip Cube: the chip's position LOAD 0/1/2 (unloaded, standby, operate; state events
    /// 5455/5456/5457), its tag (TAG:RD? "Chip","ID", CTAG:ID?, CTAG:OP? "application,tips,
    /// enrichment columns,analytical columns,maximum pressure"), the nano pump it is grouped with
    /// (PGRP? lists the nano pumps of the stack, GRP "pump" chooses one), its valve VIP/VOP, and the
    /// valve calibration VACA (inner rotor) / VACB (outer rotor): it runs for CalibrationTime, ends
    /// on event 5411 / 5418 and leaves its calibration file (VACA? / VACB? 1); VABT aborts it.
    /// </summary>
    public sealed class ChipCubeModule : StandInModule
    {
        private DateTime mCalibrationEnd;

        public ChipCubeModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            NotReadyBits = 0;
            ChipId = "G4240-61001";
            ChipApplication = 3;
            Group = "";
            CalibrationTime = TimeSpan.FromSeconds(2);
        }

        /// <summary>The inserted chip's part number, null without a chip.</summary>
        public string ChipId { get; set; }
        /// <summary>The chip tag's application (3: a test and calibration chip).</summary>
        public int ChipApplication { get; set; }
        public int Position { get; set; }
        public string Group { get; private set; }
        public int[] ValvePositions { get; } = new int[2];
        public TimeSpan CalibrationTime { get; set; }
        /// <summary>The rotor being calibrated: "VACA", "VACB", or null.</summary>
        public string Calibrating { get; private set; }
        /// <summary>The rotors whose calibration file exists ("VACA", "VACB").</summary>
        public ISet<string> Calibrated { get; } = new HashSet<string>();

        protected override string Execute(string header, string argument)
        {
            switch (header)
            {
                case "ACT:LOAD?": return Position.ToString(Invariant);
                case "LOAD":
                    {
                        int position = (int)Number(argument, 0, 2);
                        if (position != 0 && ChipId == null)
                            throw new InvalidOperationException("no chip");
                        Position = position;
                        Raise("ES", 5455 + position, 0);
                        return "";
                    }
                case "TAG:RD?":
                case "CTAG:ID?": return ChipId == null ? "" : Quote(ChipId);
                case "CTAG:OP?":
                    if (ChipId == null)
                        return null;
                    return ChipApplication.ToString(Invariant) + ",1,1,1,400";
                case "PGRP?":
                    return Quote(string.Join(",", Server.Modules.Where(m => m.Type.EndsWith("2226A", StringComparison.Ordinal)).Select(m => m.Identifier)));
                case "GRP": Group = argument.Trim('"'); return "";
                case "GRP?": return Quote(Group);
                case "VIP": ValvePositions[0] = (int)Number(argument, 0, 1); return "";
                case "VOP": ValvePositions[1] = (int)Number(argument, 0, 1); return "";
                case "VACA":
                case "VACB":
                    if (Position != 2)
                        throw new InvalidOperationException("chip not in operate position");
                    Calibrating = header;
                    mCalibrationEnd = DateTime.UtcNow + CalibrationTime;
                    return "";
                case "VACA?":
                case "VACB?": return Calibrated.Contains(header.TrimEnd('?')) ? "1" : "0";
                case "VABT": Calibrating = null; return "";
                default: return null;
            }
        }

        protected override void TickModule(DateTime now)
        {
            lock (Sync)
            {
                if (Calibrating == null || now < mCalibrationEnd)
                    return;
                Calibrated.Add(Calibrating);
                Raise("EV", Calibrating == "VACA" ? 5411 : 5418, 0);
                Calibrating = null;
            }
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield return "LOAD " + Position.ToString(Invariant);
        }
    }

    /// <summary>
    /// Nano pump: PUMP 0/1 (state events 2104/2100), MODE, FLOW, MFLO, HIPR, its pressure valve
    /// TEST:PVLV 0/1 (open, the pressure falls off), the pressure test TEST:TYPE 1 with TEST:PRES
    /// (the pump holds the pressure, the flow is what leaks: Leak), and command sequences:
    /// COSY:NEW n, COSY:ISEQ n,'command', COSY:WAIT n,minutes, COSY:EVNT n,code (event EV 300 with
    /// the code), COSY:IPAR; MAIN n chooses the sequence STRS runs (STRS n names it). A run starts
    /// with state event 110 and ends with 111; its first commands take effect before the event. A
    /// purge (PGA1 flow,minutes, then PRGD) pumps at its flow for its time. A sequence's minute
    /// lasts SequenceMinute. Actual values ACT:FLOW (µl/min) and ACT:PRES (bar).
    /// </summary>
    public sealed class NanoPumpModule : StandInModule
    {
        private readonly Dictionary<int, List<string>> mSequences = new Dictionary<int, List<string>>();
        private int mRun;

        public NanoPumpModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            NotReadyBits = 0;
            Leak = 0.02;
            SequenceMinute = TimeSpan.FromMinutes(1);
        }

        public bool PumpOn { get; private set; }
        public int Mode { get; private set; }
        public double Flow { get; private set; }
        public double PrimaryFlow { get; private set; }
        public bool PressureValveOpen { get; private set; }
        public int TestType { get; private set; }
        public double TestPressure { get; private set; }
        public double Leak { get; set; }
        public TimeSpan SequenceMinute { get; set; }
        public bool Running { get; private set; }
        public int Main { get; private set; }
        public int Runs { get; private set; }
        /// <summary>The purge flow while a purge runs, else 0.</summary>
        public double Purging { get; private set; }
        private double mPurgeFlow, mPurgeMinutes;

        public double ActualFlow
        {
            get { return !PumpOn ? 0 : Purging > 0 ? Purging : TestType == 1 ? Leak : Flow; }
        }

        /// <summary>The pressure test holds its pressure; else the flow against the valve (open: almost none) and the column.</summary>
        public double ActualPressure
        {
            get { return !PumpOn ? 0 : TestType == 1 && Purging == 0 ? TestPressure : ActualFlow * (PressureValveOpen ? 0.004 : 0.4); }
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
                case "MODE": Mode = (int)Number(argument, 0, 2); return "";
                case "FLOW": Flow = Number(argument, 0, 2500); return "";
                case "MFLO": PrimaryFlow = Number(argument, 0, 2500); return "";
                case "HIPR": Number(argument, 0, 600); return "";
                case "TEST:PVLV": PressureValveOpen = Number(argument, 0, 1) == 1; return "";
                case "TEST:TYPE": TestType = (int)Number(argument, 0, 1); return "";
                case "TEST:PRES": TestPressure = Number(argument, 0, 600); return "";
                case "ACT:FLOW?": return ActualFlow.ToString("0.000", Invariant);
                case "ACT:PRES?": return ActualPressure.ToString("0.00", Invariant);
                case "PGA1":
                    {
                        string[] values = argument.Split(',');
                        mPurgeFlow = Number(values[0].Trim(), 0, 2500);
                        mPurgeMinutes = Number(values.Length > 1 ? values[1].Trim() : "", 0, 100);
                        return "";
                    }
                case "PRGE":
                case "PRGD":
                case "COMP":
                case "SSVA":
                case "SSVB":
                case "FSCT":
                case "STPT":
                case "REMC":
                case "LIN:KCD":
                case "LIN:RAW":
                case "AT:DEL":
                    return "";
                case "MAIN": Main = (int)Number(argument, -2, 99); return "";
                case "COSY:RSET": mSequences.Clear(); return "";
                case "COSY:NEW": mSequences[Sequence(argument)] = new List<string>(); return "";
                case "COSY:ISEQ": return Add(argument, "ISEQ");
                case "COSY:WAIT": return Add(argument, "WAIT");
                case "COSY:EVNT": return Add(argument, "EVNT");
                case "COSY:IPAR": return Add(argument, "IPAR");
                case "COSY:STOP":
                case "STOP":
                    Stop();
                    return "";
                case "STRS": return Start(argument.Length == 0 ? Main : Sequence(argument));
                default: return null;
            }
        }

        private static int Sequence(string argument)
        {
            return (int)Number(argument.Split(',')[0].Trim(), 0, 99);
        }

        /// <summary>Adds "KIND value" to the sequence that the argument "n, value" names.</summary>
        private string Add(string argument, string kind)
        {
            int comma = argument.IndexOf(',');
            List<string> items;
            if (comma < 0 || !mSequences.TryGetValue(Sequence(argument), out items))
                throw new ArgumentException(argument);
            items.Add(kind + " " + argument.Substring(comma + 1).Trim().Trim('\''));
            return "";
        }

        private string Start(int sequence)
        {
            List<string> items;
            if (Running || !mSequences.TryGetValue(sequence, out items))
                throw new InvalidOperationException("no sequence " + sequence);
            Running = true;
            Runs++;
            int run = ++mRun;
            int first = 0;
            while (first < items.Count && items[first].StartsWith("ISEQ ", StringComparison.Ordinal) && !IsPurgeOrStop(items[first]))
                Step(items[first++]);
            if (first < items.Count && IsPurgeOrStop(items[first]) && items[first].ToUpperInvariant().Contains("PRGD"))
                Purging = mPurgeFlow;
            Raise("ES", 110, 0);
            List<string> rest = items.Skip(first).ToList();
            new Thread(() => RunSequence(run, rest)) { IsBackground = true }.Start();
            return "";
        }

        private static bool IsPurgeOrStop(string item)
        {
            string command = item.Substring(5).Trim().ToUpperInvariant();
            return command.StartsWith("PRGD", StringComparison.Ordinal) || command == "STOP";
        }

        private void RunSequence(int run, List<string> items)
        {
            foreach (string item in items)
            {
                lock (Sync)
                    if (run != mRun || !Running)
                        return;
                string kind = item.Substring(0, 4), value = item.Substring(5).Trim();
                if (kind == "WAIT")
                    Thread.Sleep(TimeSpan.FromTicks((long)(SequenceMinute.Ticks * double.Parse(value, Invariant))));
                else if (kind == "EVNT")
                    lock (Sync)
                        Raise("EV", 300, long.Parse(value, Invariant));
                else if (kind == "ISEQ" && value.ToUpperInvariant().StartsWith("PRGD", StringComparison.Ordinal))
                {
                    lock (Sync)
                        Purging = mPurgeFlow;
                    Thread.Sleep(TimeSpan.FromTicks((long)(SequenceMinute.Ticks * mPurgeMinutes)));
                    lock (Sync)
                        Purging = 0;
                }
                else if (kind == "ISEQ" && value.ToUpperInvariant() == "STOP")
                    break;
                else if (kind == "ISEQ")
                    lock (Sync)
                        Step(item);
            }
            lock (Sync)
                if (run == mRun && Running)
                    Stop();
        }

        /// <summary>Runs a sequence's command on the module; a command it refuses ends nothing.</summary>
        private void Step(string item)
        {
            string command = item.Substring(5).Trim();
            int space = command.IndexOf(' ');
            try
            {
                Execute((space < 0 ? command : command.Substring(0, space)).ToUpperInvariant(), space < 0 ? "" : command.Substring(space + 1).Trim());
            }
            catch (ArgumentException)
            {
            }
        }

        private void Stop()
        {
            Purging = 0;
            if (!Running)
                return;
            Running = false;
            Raise("ES", 111, 0);
        }

        protected override string Actuals()
        {
            lock (Sync)
                return "ACT:FLOW " + ActualFlow.ToString("0.000", Invariant) + ";ACT:PRES " + ActualPressure.ToString("0.00", Invariant);
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield return "FLOW " + Flow.ToString("0.000", Invariant);
        }
    }
}
