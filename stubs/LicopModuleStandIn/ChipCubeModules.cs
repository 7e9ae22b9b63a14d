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
    /// (the pump holds the pressure, the flow is what leaks: Leak), and command sequences
    /// (StandInModule.CommandLists.cs; COSY:WAIT n,minutes, a minute lasts 60 CommandListSecond);
    /// MAIN n chooses the sequence STRS runs (STRS n names it). A run's first commands, up to its
    /// first purge, take effect before its state event 110. A purge (PGA1 flow,minutes, then PRGD)
    /// pumps at its flow for its time (a sequence waits for it). Actual values ACT:FLOW (µl/min) and
    /// ACT:PRES (bar).
    /// </summary>
    public sealed class NanoPumpModule : StandInModule
    {
        public NanoPumpModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            NotReadyBits = 0;
            Leak = 0.02;
        }

        public bool PumpOn { get; private set; }
        public int Mode { get; private set; }
        public double Flow { get; private set; }
        public double PrimaryFlow { get; private set; }
        public bool PressureValveOpen { get; private set; }
        public int TestType { get; private set; }
        public double TestPressure { get; private set; }
        public double Leak { get; set; }
        public int Main { get; private set; }
        public int Runs { get; private set; }
        /// <summary>The purge flow while a purge runs, else 0.</summary>
        public double Purging { get { return DateTime.UtcNow < mPurgeEnd ? mPurgeFlow : 0; } }
        /// <summary>The flow a purge's pressure stands for: its flow while it runs, falling off over the second after it.</summary>
        private double Relaxing { get { return mPurgeFlow * Math.Max(0, Math.Min(1, 1 - (DateTime.UtcNow - mPurgeEnd).TotalSeconds)); } }
        private double mPurgeFlow, mPurgeMinutes;
        private DateTime mPurgeEnd;

        public double ActualFlow
        {
            get { return !PumpOn ? 0 : Purging > 0 ? Purging : TestType == 1 ? Leak : Flow; }
        }

        /// <summary>The pressure test holds its pressure; else the flow against the valve (open: almost none) and the column (a purge's pressure relaxes over a second, not at once).</summary>
        public double ActualPressure
        {
            get { return !PumpOn ? 0 : TestType == 1 && Purging == 0 ? TestPressure : Math.Max(ActualFlow, Relaxing) * (PressureValveOpen ? 0.004 : 0.4); }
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
                case "PRGD":
                    mPurgeEnd = DateTime.UtcNow + TimeSpan.FromTicks((long)(CommandListSecond.Ticks * CommandListWaitSeconds * mPurgeMinutes));
                    return "";
                case "PRGE":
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
                case "STOP":
                    mPurgeEnd = DateTime.MinValue;
                    StopCommandList();
                    return "";
                case "STRS":
                    CommandList(header, argument.Length == 0 ? Main.ToString(Invariant) : argument);
                    Runs++;
                    return "";
                case "COSY:STOP":
                    mPurgeEnd = DateTime.MinValue;
                    return CommandList(header, argument);
                default: return CommandList(header, argument);
            }
        }

        protected override double CommandListWaitSeconds { get { return 60; } }

        protected override bool CommandLineBusy { get { return Purging > 0; } }

        /// <summary>The sequence's first commands, up to and with its first purge, take effect at once.</summary>
        protected override int StartOfCommandList(List<string> lines)
        {
            int first = 0;
            while (first < lines.Count && lines[first].StartsWith("ISEQ ", StringComparison.Ordinal) && lines[first].Substring(5).Trim().ToUpperInvariant() != "STOP")
            {
                string command = lines[first++].Substring(5).Trim();
                int space = command.IndexOf(' ');
                try
                {
                    Execute((space < 0 ? command : command.Substring(0, space)).ToUpperInvariant(), space < 0 ? "" : command.Substring(space + 1).Trim());
                }
                catch (ArgumentException)
                {
                }
                if (Purging > 0)
                    break;
            }
            return first;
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
