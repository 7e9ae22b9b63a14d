// Stand-in for an LC instrument (see Program.cs): a capillary-electrophoresis (CE) module and its
// detector (G7150A, G7151A), for the CE plug-in (009) and the CE final tests (part 032). They are
// not part of the default stack; a caller adds them to StandInServer.Modules before the program connects. Each keeps its state (valves,
// pressure, vials, cassette temperature, lamp) and answers from it; the values are simple
// physics, not a model of real hardware.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

namespace LicopModuleStandIn
{
    /// <summary>
    /// What both CE modules share: command sequences (StandInModule.CommandLists.cs; a line runs
    /// until what it set under way, a lifter's movement or the high voltage, has ended),
    /// COSY:RSET stops the running sequence and keeps the lists,
    /// the analysis state (STAT?, ABRT/STOP report event 129 and stop the sequence) and "~ev" (an
    /// event of the caller's choice: ~ev "V",99999,42 sends event EV 99999 with parameter 42), and
    /// the signal monitor (channel RDSIGMON, see StandInModule.SignalMonitor.cs; sample monitor data records, type 13).
    /// </summary>
    public abstract partial class CEModuleBase : StandInModule
    {
        protected CEModuleBase(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            NotReadyBits = 0;
            Channels.Add(new ChannelDef("RDSIGMON", 4, 2048, 0, 0));
        }

        protected override string Execute(string header, string argument)
        {
            switch (header)
            {
                case "~EV":
                    string[] ev = argument.Split(',');
                    Raise("E" + ev[0].Trim('"', ' '), (int)Number(ev[1], 0, 99999), (long)Number(ev[2], long.MinValue, long.MaxValue));
                    return "";
                case "STAT?": return Quote(CommandListRunning ? "RUN" : "NO_ANALYSIS");
                case "ABRT":
                case "STOP":
                    Raise("ES", 129, 0);
                    StopCommandList();
                    return "";
                case "RSET":
                    CommandList("COSY:RSET", "");
                    return Reset();
                case "COSY:RSET":
                    // A list's download resets first, and lists sent one after another run together
                    // (a method's 100..400): it stops the running list, the lists stay.
                    StopCommandList();
                    return "";
                default:
                    return CommandList(header, argument);
            }
        }

        /// <summary>Does an action of the module (under its lock) after a time, as a movement or an ignition takes.</summary>
        protected void Later(int milliseconds, Action action)
        {
            Interlocked.Increment(ref mPending);
            new Thread(() => { Thread.Sleep(milliseconds); lock (Sync) action(); Interlocked.Decrement(ref mPending); }) { IsBackground = true }.Start();
        }

        /// <summary>The actions (movements, ignitions) that are under way.</summary>
        private int mPending;

        /// <summary>True while the last command of a sequence still takes its time (the sequence waits for it).</summary>
        protected virtual bool Busy { get { return false; } }

        protected override bool CommandLineBusy { get { return Busy || mPending > 0; } }

        /// <summary>RSET: the module's own state back to its start.</summary>
        protected abstract string Reset();

        /// <summary>The CE modules' signal monitors send sample monitor data records.</summary>
        protected override int DataRecordType { get { return 13; } }
    }

    /// <summary>
    /// CE module: valves 1..13 (VALVE:SWITCH n,s reports state event 15048 + 2n + s), pressure control
    /// (PRSC 1 builds the system pressure and vacuum, not-ready bits 14 and 15 while they build,
    /// pump state 15021 while it runs, 15020 once reached; the pump valve 1 is open while the pressure builds; PRSC 0 and 2 release them, 0 through
    /// the release valve 8; 3 forced ready keeps them; 4 lowers the
    /// pressure, the vacuum stays sealed; event 15561 once the system holds what the last PRSC asked;
    /// with the pressure lowered, valves 3 and 4 open let the solvent flush the tubes
    /// (TubesFlushedSeconds); REPL:CLEANTUBES vial,cycles cleans them from that vial on the replenish
    /// lifter, a cycle each half second (ACT:REPLREMAININGTIME? the seconds left), event 15620 at the
    /// end), the cassette temperature analysis flag, a tray of 50 vial
    /// positions and three lifters (inlet 1, outlet 2, replenish 3: VIALHANDLER:LOADVIAL
    /// lifter,mode,position and RINL/ROUT/RRPL report event 15550 and the vial handler ready again
    /// (15091); LIFTER:MOVETOINDEX lifter,steps and LIFTER:GETINDEX? set and read a lifter's height
    /// in motor steps, LOFS? the load offset (mm); TRAY:MOVEVIAL event 15510),
    /// the high voltage (ENGY 1 enables it; COND:ELECTRICITY kV,uA,W,s,inlet,outlet applies the
    /// voltage for that time, as far as the current and power limits let it through the
    /// capillary's resistance, while the top cover is closed; current flows while the inlet and
    /// outlet lifters hold those vials; a sequence waits for it; ENGY 0 ends it; signals 0 V, 1 and
    /// 6 the current and leak current, 2 the power),
    /// the cassette temperature (moves towards its setpoint while controlled) and the ambient
    /// temperature of the leak sensor (ACT:LEAK?). POFS calibrates the pressure sensors' zero
    /// (event 15560). The top cover (not-ready bit 20, events
    /// 15100 open, 15101 closed) and the tray door (bit 9, events 15110 open, 15111 closed) are
    /// opened and closed by the operator (TopCoverOpen, TrayDoorOpen), or simulated
    /// (VIALHANDLER:SIMULATEDOOR, HIGHVOLTAGE:SIMULATETOPCOVER); with the door open,
    /// VIALHANDLER:OVERRIDEDOOR lets the vial handler move (event 15112, then 15091). The door and vial
    /// handler states go out when the EV channel opens. RSET resets the valves; the vial
    /// handler then initializes (not-ready bit 2) and reports ready (event 15091). STRT runs the
    /// method: lists 100, 200 and 300, the analysis (AnalysisTime; the detectors' run, ABRT and STOP end it), list 400. A
    /// flush from a vial that holds the sample (Samples) injects it: the next analysis carries it to the detectors.
    /// </summary>
    public sealed class CEModule : CEModuleBase
    {
        public const double OperatingPressure = 950, OperatingVacuum = -850;
        public const int VialHandlerReady = 15091;
        private const int VialHandlerInitializing = 1 << 2, VialHandlerRunning = 1 << 8, PressureBuilding = 1 << 14, VacuumBuilding = 1 << 15, TrayDoor = 1 << 9, TopCover = 1 << 20;
        private double mPressureOffset = 3.5, mVacuumOffset = -2.5;
        private bool mPressureCommandPending;
        private DateTime mPumpStarted;
        private int mCleanTicksLeft;
        private DateTime mHighVoltageUntil;
        private double mVoltage, mCurrentLimit, mPowerLimit;
        private int mInletVial, mOutletVial;
        private bool mSampleInjected;

        public CEModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            Channels.Add(new ChannelDef("TR", 4, 2048, 1, 512));
            Ambient = 23.5;
            CassetteTemperature = Ambient;
            CassetteSetpoint = 20;
            Valves = new int[14];
            Tray = new int[51];
            Samples = new bool[51];
            for (int position = 1; position <= 50; position++)
                Tray[position] = 1;
            Lifters = new int[4];
            LifterSteps = new int[4];
            LifterLoads = new int[4];
            LoadOffset = 3;
            MarkerWidth = 42;
            LiftFingerDeviation = new[] { 0, 12, 20, 8 };
            LiftFingerClearance = new[] { 0, 30, 36, 33 };
            PressureControl = 1;
            Pressure = OperatingPressure;
            Vacuum = OperatingVacuum;
        }

        public double Ambient { get; set; }
        /// <summary>The analysis time of the method STRT runs (seconds).</summary>
        public double AnalysisTime { get; set; } = 600;
        public int[] Valves { get; private set; }
        /// <summary>The pressure control mode of PRSC: 0 off, 1 on, 2 released for cleaning, 3 forced ready, 4 pressure lowered.</summary>
        public int PressureControl { get; private set; }
        public int CassetteTemperatureAnalysis { get; set; }
        public bool DoorSimulated { get; private set; }
        public bool TopCoverSimulated { get; private set; }
        public int Resets { get; private set; }
        public double Pressure { get; private set; }
        public double Vacuum { get; private set; }
        /// <summary>The replenish level sensing vacuum (mbar, signal 13).</summary>
        public double LevelVacuum { get; private set; }
        /// <summary>
        /// The pressure the operator's external supply gives and the line's pressure it feeds (mbar, signal 15): fed
        /// (HPRS_PRESSURE), the line is at once at the supply's pressure, or at Restriction of it through the outlet's
        /// restriction while valve 12 is open with no vial on the outlet lifter; cut off, it leaks 0.1 mbar/s, and
        /// loses 10 % each 100 ms through valve 11 (junction valve 10 closed) with no vial on the inlet lifter or
        /// through valve 12 with none on the outlet lifter.
        /// </summary>
        public double ExternalSupply { get; set; } = 950;
        public double Restriction { get; set; } = 0.66;
        public double ExternalPressure { get; private set; }
        private double mSupplyLimit;
        private bool mSupplyOn;
        /// <summary>The injection chamber's pressure (mbar, signal 14).</summary>
        public double Injection { get; private set; }
        public bool CassetteControl { get; private set; }
        public double CassetteSetpoint { get; private set; }
        public double CassetteTemperature { get; set; }

        /// <summary>
        /// The Peltier element's cassette (cold) and heat sink (hot) side: at rest the cassette's and the
        /// ambient temperature; the cassette control drives them apart by the way to its setpoint.
        /// </summary>
        public double PeltierCold { get { return CassetteTemperature + PeltierDrive / 2; } }
        public double PeltierHot { get { return Ambient - PeltierDrive / 2; } }
        private double PeltierDrive { get { return CassetteControl ? CassetteSetpoint - CassetteTemperature : 0; } }
        private bool mSetpointReached;
        /// <summary>The tray positions (1..50) whose vial holds the sample.</summary>
        public bool[] Samples { get; private set; }
        /// <summary>Tray position by position (1..50): 0 empty, 1 a vial in the tray, 2..4 the vial on the inlet, outlet or replenish lifter.</summary>
        public int[] Tray { get; private set; }
        /// <summary>The tray position of the vial on each lifter (1..3), 0 for none.</summary>
        public int[] Lifters { get; private set; }
        /// <summary>Each lifter's (1..3) height in motor steps (0 at the bottom, negative upwards).</summary>
        public int[] LifterSteps { get; private set; }
        /// <summary>How often each lifter (1..3) has moved a vial to a position (VIALHANDLER:LOADVIAL).</summary>
        public int[] LifterLoads { get; private set; }
        /// <summary>The load offset the Loaded lifter height is lowered by (mm).</summary>
        public int LoadOffset { get; set; }
        /// <summary>The tray position in front of the vial sensor.</summary>
        public int TrayPosition { get; private set; }

        /// <summary>
        /// The tray's encoder position and the motor current (%) below which its drive does not move
        /// it; the lifters' encoders (1 inlet, 2 outlet, 3 replenish; 0 at the top) and their lower
        /// end stop, which gives by its play every second time. On the trace channel (TR)
        /// "call ClosedLoopMove("Tray|Inlet|Outlet|Replenish",steps,..,..,..,current,..)" moves one,
        /// "call ClosedLoopSetSigOut("lifter")" puts its encoder on signal 4001 and, once "set
        /// ClosedLoopEndOfMove stream" was sent, a move traces "EndOfMove Enc:position, Flags: 0".
        /// </summary>
        public int TrayEncoder { get; set; }
        public int TrayFrictionCurrent { get; set; } = 40;
        public int[] LifterEncoders { get; } = new int[4];
        public int LifterEndStop { get; set; } = 25000;
        public int[] LifterEndStopPlay { get; } = new int[4];
        private static readonly string[] LifterMotors = { "", "Inlet", "Outlet", "Replenish" };
        private bool mEndOfMoveStream, mTrayObjectStream;

        /// <summary>
        /// The percentage of a tray move's steps that its belt slips: the encoder on the drive counts
        /// them all, the tray turns the rest. The vial sensor sees the tray's position marks (MarkerWidth
        /// wide, one a position, TrayPitch steps apart) and, once "set TrayClosedLoopStepper stream"
        /// was sent, traces each mark's leading edge a move passes: "Tray object detected at:
        /// encoder width: w mod: 0 offset: 0".
        /// </summary>
        public double TrayBeltSlip { get; set; }
        public const int TrayPitch = 1200;
        private double mTrayTurned;

        /// <summary>Moves the tray; returns the vial sensor's traces of the move, in their order.</summary>
        private List<string> MoveTray(int steps)
        {
            List<string> traces = new List<string>();
            double turned = steps * (1 - TrayBeltSlip / 100);
            int direction = Math.Sign(steps);
            for (int mark = (int)Math.Floor(Math.Min(mTrayTurned, mTrayTurned + turned) / TrayPitch) - 1; mark <= Math.Max(mTrayTurned, mTrayTurned + turned) / TrayPitch + 1; mark++)
            {
                double edge = mark * TrayPitch + TrayPitch / 2 - direction * MarkerWidth / 2;
                if (mTrayObjectStream && direction * (edge - mTrayTurned) > 0 && direction * (mTrayTurned + turned - edge) >= 0)
                {
                    int at = (int)Math.Round(TrayEncoder + (edge - mTrayTurned) / (1 - TrayBeltSlip / 100));
                    traces.Add(string.Format(Invariant, "Tray object detected at: {0} width: {1:0} mod: 0 offset: 0\n", at, MarkerWidth));
                }
            }
            mTrayTurned += turned;
            TrayEncoder += steps;
            if (direction < 0)
                traces.Reverse();
            return traces;
        }
        private int mSignalOutLifter, mEndStopHits;

        /// <summary>
        /// The lifters' motor current (mA) while they move up and down; a lifter moves 70000 encoder
        /// steps a second, and ClosedLoopSetSigOut puts its current on signal 4005.
        /// </summary>
        public int[] LifterCurrentUp { get; } = { 0, 300, 300, 250 };
        public int[] LifterCurrentDown { get; } = { 0, 200, 200, 150 };
        private const int LifterSpeed = 70000;
        private readonly int[] mMoveFrom = new int[4];
        private readonly DateTime[] mMoveStart = new DateTime[4], mMoveEnd = new DateTime[4];

        /// <summary>A lifter's encoder at a time (on its way during a movement).</summary>
        private double LifterEncoder(int lifter, DateTime time)
        {
            if (time >= mMoveEnd[lifter])
                return LifterEncoders[lifter];
            if (time <= mMoveStart[lifter])
                return mMoveFrom[lifter];
            return mMoveFrom[lifter] + (LifterEncoders[lifter] - mMoveFrom[lifter]) * (time - mMoveStart[lifter]).TotalMilliseconds / (mMoveEnd[lifter] - mMoveStart[lifter]).TotalMilliseconds;
        }

        /// <summary>A lifter's motor current (mA) at a time: its current up or down while it moves.</summary>
        private double LifterCurrent(int lifter, DateTime time)
        {
            if (time <= mMoveStart[lifter] || time >= mMoveEnd[lifter])
                return 0;
            return LifterEncoders[lifter] < mMoveFrom[lifter] ? LifterCurrentUp[lifter] : LifterCurrentDown[lifter];
        }

        protected override void Trace(string command)
        {
            string motor = command.Contains("\"") ? command.Split('"')[1] : "";
            int lifter = Array.IndexOf(LifterMotors, motor, 1);
            if (command == "set ClosedLoopEndOfMove stream")
                mEndOfMoveStream = true;
            else if (command == "set TrayClosedLoopStepper stream")
                mTrayObjectStream = true;
            else if (command == "clear * all")
                mEndOfMoveStream = mTrayObjectStream = false;
            else if (command == "call DeviceVialHandlerInit")
            {
                // Off while its initialization runs (not-ready bit 8), then ready.
                SetNotReady(VialHandlerRunning, true);
                Raise("ES", 15090, 0);
                Later(500, () =>
                {
                    SetNotReady(VialHandlerRunning, false);
                    Raise("ES", VialHandlerReady, 0);
                });
            }
            else if (command.StartsWith("call ClosedLoopSetSigOut(") && lifter > 0)
                mSignalOutLifter = lifter;
            else if (command.StartsWith("call ClosedLoopMove(") && (motor == "Tray" || lifter > 0))
            {
                string[] args = command.Substring(command.IndexOf(',') + 1).TrimEnd(')').Split(',');
                int steps = (int)Number(args[0], -100000, 100000), position, time = 200;
                List<string> traces = new List<string>();
                if (lifter > 0)
                {
                    int bottom = LifterEndStop + (steps > 0 && mEndStopHits++ % 2 == 1 ? LifterEndStopPlay[lifter] : 0);
                    mMoveFrom[lifter] = (int)LifterEncoder(lifter, DateTime.UtcNow);
                    position = LifterEncoders[lifter] = Math.Max(0, Math.Min(bottom, LifterEncoders[lifter] + steps));
                    time = Math.Max(time, Math.Abs(position - mMoveFrom[lifter]) * 1000 / LifterSpeed);
                    mMoveStart[lifter] = DateTime.UtcNow;
                    mMoveEnd[lifter] = mMoveStart[lifter].AddMilliseconds(time);
                }
                else
                {
                    // A last argument above 0 raises the current by it until the tray moves.
                    if (Number(args[4], 0, 100) >= TrayFrictionCurrent || Number(args[5], 0, 100) > 0)
                        traces = MoveTray(steps);
                    position = TrayEncoder;
                }
                Later(time, () =>
                {
                    foreach (string trace in traces)
                        Server.SendToAll(this, "TR", Encoding.ASCII.GetBytes(trace));
                    if (mEndOfMoveStream)
                        Server.SendToAll(this, "TR", Encoding.ASCII.GetBytes(string.Format(Invariant, "EndOfMove Enc:{0}, Flags: 0\n", position)));
                });
            }
        }

        /// <summary>True once POFS has zeroed the pressure sensors (they read a few mbar off before).</summary>
        public bool SensorsCalibrated { get { return mPressureOffset == 0 && mVacuumOffset == 0; } }

        public bool TopCoverOpen
        {
            get { return (NotReadyBits & TopCover) != 0; }
            set { lock (Sync) { SetNotReady(TopCover, value); Raise("ES", value ? 15100 : 15101, 0); } }
        }

        public bool TrayDoorOpen
        {
            get { return (NotReadyBits & TrayDoor) != 0; }
            set { lock (Sync) { SetNotReady(TrayDoor, value); Raise("ES", value ? 15110 : 15111, 0); } }
        }

        /// <summary>The width of the reference pin as the vial sensor sees it (encoder steps).</summary>
        public double MarkerWidth { get; set; }

        /// <summary>How far each lifter's finger (1..3) stands off the centre of its position, in encoder steps.</summary>
        public int[] LiftFingerDeviation { get; private set; }

        /// <summary>The clearance between each lifter's finger (1..3) and the tray, in encoder steps; it grows as the tray belt slackens.</summary>
        public int[] LiftFingerClearance { get; private set; }

        /// <summary>False once the tray temperature sensor is unplugged.</summary>
        public bool TraySensorConnected { get; set; } = true;

        /// <summary>The flow of the air valve block's rise (6) and fall (7) valves, in mbar/s of the pressure side or the injection chamber.</summary>
        public double RiseValveRate { get; set; } = 30;
        public double FallValveRate { get; set; } = 20;

        /// <summary>The seconds the capillary has been flushed (FLSH).</summary>
        public double FlushedSeconds { get; private set; }

        /// <summary>The time (ms) a lifter takes to take up a vial or put it back.</summary>
        public int LifterMoveTime { get; set; } = 300;

        /// <summary>The seconds the solvent has flushed the tubes (valves 3 and 4 open, pressure lowered).</summary>
        public double TubesFlushedSeconds { get; private set; }

        /// <summary>True while ENGY 1 lets the high voltage be applied.</summary>
        public bool HighVoltageEnabled { get; private set; }

        /// <summary>The seconds high voltage has been applied.</summary>
        public double HighVoltageSeconds { get; private set; }

        /// <summary>The resistance of the filled capillary (MOhm).</summary>
        public double CapillaryResistance { get; set; } = 400;

        /// <summary>The cleaning cycles the tubes have had (REPL:CLEANTUBES).</summary>
        public int TubeCleaningCycles { get; private set; }

        protected override string Execute(string header, string argument)
        {
            string[] args = argument.Split(',').Select(a => a.Trim()).ToArray();
            switch (header)
            {
                case "HPRS_PRESSURE":
                    {
                        // Above 0 the external supply feeds the line up to that pressure, -1 up to the last one, 0 and -2 cut it off.
                        int pressure = (int)Number(argument, -2, 10000);
                        if (pressure > 0)
                            mSupplyLimit = pressure;
                        mSupplyOn = pressure > 0 || pressure == -1;
                        return "";
                    }
                case "HPRS_LIFTER": Number(argument, 0, 1); return "";
                case "CASSETTETEMPERATURECONTROL": CassetteControl = Number(argument, 0, 1) == 1; mSetpointReached = false; return "";
                case "~CASSETTETEMPERATURE":
                case "CASSETTETEMPERATURE": CassetteSetpoint = Number(argument, 4, 60); mSetpointReached = false; return "";
                case "CASSETTETEMPERATUREENABLEANALYSIS": CassetteTemperatureAnalysis = (int)Number(argument, 0, 1); return "";
                case "CASSETTETEMPERATUREENABLEANALYSIS?": return CassetteTemperatureAnalysis.ToString(Invariant);
                case "ACT:CASSETTETEMPERATURE?": return CassetteTemperature.ToString("0.00", Invariant);
                case "ACT:PELTIERTEMPERATURE?": return string.Format(Invariant, "{0:0.00},{1:0.00}", PeltierCold, PeltierHot);
                case "ACT:LEAK?": return Ambient.ToString("0.00", Invariant);
                case "~RDY?": return Quote(NotReadyBits == 0 ? "READY" : "NOT READY " + NotReadyBits.ToString(Invariant));
                case "VALVE:SWITCH":
                    {
                        int valve = (int)Number(args[0], 1, 13), state = (int)Number(args[1], 0, 1);
                        Valves[valve] = state;
                        Raise("ES", 15048 + 2 * valve + state, 0);
                        return "";
                    }
                case "VALVE:GETACTUALSTATE?":
                    {
                        int valve = (int)Number(args[0], 1, 13);
                        return valve + "," + Valves[valve];
                    }
                case "PRSC":
                    bool wasOn = PressureOn;
                    PressureControl = (int)Number(argument, 0, 4);
                    mPressureCommandPending = true;
                    // The control pumps through valve 1 and releases through valve 8: off, it closes the pump valve and opens 8; on, it closes 8.
                    if (!PressureOn)
                        SwitchValve(1, 0);
                    if (PressureControl == 0 || PressureControl == 1)
                        SwitchValve(8, PressureControl == 0 ? 1 : 0);
                    // Switched on from released (or short of its pressure), the pump runs (state 15021) until it is there (15020).
                    if (PressureControl == 1 && (!AtOperatingPressure || !wasOn))
                    {
                        SetNotReady(PressureBuilding | VacuumBuilding, true);
                        Raise("ES", 15021, 0);
                        mPumpStarted = DateTime.UtcNow;
                    }
                    return "";
                case "PRSC?":
                case "ACT:PRSC?": return PressureControl.ToString(Invariant);
                case "POFS":
                    // Zeroing takes half a second.
                    Later(500, () =>
                    {
                        mPressureOffset = 0;
                        mVacuumOffset = 0;
                        Raise("EF", 15560, 0);
                    });
                    return "";
                case "PRESSURE:GETACTUALPRESSURE?":
                    {
                        int sensor = (int)Number(args[0], 1, 2);
                        return sensor + "," + (sensor == 1 ? Pressure + mPressureOffset : Vacuum + mVacuumOffset).ToString("0.0", Invariant);
                    }
                case "VIALHANDLER:SIMULATEDOOR": DoorSimulated = Number(argument, 0, 1) == 1; return "";
                case "HIGHVOLTAGE:SIMULATETOPCOVER": TopCoverSimulated = Number(argument, 0, 1) == 1; return "";
                case "VIALHANDLER:OVERRIDEDOOR":
                    // The vial handler may move with the tray door open: door state 15112, then ready again.
                    if (!TrayDoorOpen)
                        throw new InvalidOperationException();
                    Raise("ES", 15112, 0);
                    Later(200, () => Raise("ES", VialHandlerReady, 0));
                    return "";
                case "VIALHANDLER:LOADVIAL":
                    {
                        int lifter = (int)Number(args[0], 1, 3), position = (int)Number(args[2], 1, 50);
                        // A lifter takes a vial from the tray, or moves the vial it holds (to another lifter position).
                        if (Lifters[lifter] != position && (Lifters[lifter] != 0 || Tray[position] != 1))
                            throw new InvalidOperationException();
                        Lifters[lifter] = position;
                        Tray[position] = lifter + 1;
                        LifterLoads[lifter]++;
                        Later(LifterMoveTime, () => { Raise("EF", 15550, lifter); Raise("ES", VialHandlerReady, 0); });
                        return "";
                    }
                case "FLSH":
                    {
                        // Flushes the capillary from the inlet to the outlet vial; a vial that is
                        // not in the tray stops it with error 15969 (inlet) or 15970 (outlet).
                        double seconds = Number(args[0], 0, 10000);
                        int inlet = (int)Number(args[1], 1, 50), outlet = (int)Number(args[2], 1, 50);
                        if (Tray[inlet] == 0 || Tray[outlet] == 0)
                        {
                            Raise("EE", Tray[inlet] == 0 ? 15969 : 15970, 0);
                            StopCommandList();
                            return "";
                        }
                        FlushedSeconds += seconds;
                        mSampleInjected |= Samples[inlet];
                        return "";
                    }
                case "REPL:CLEANTUBES":
                    {
                        // The replenish lifter takes the vial (a vial it cannot take: no cleaning).
                        int position = (int)Number(args[0], 1, 50);
                        if (Lifters[3] == position || (Lifters[3] == 0 && Tray[position] == 1))
                        {
                            Lifters[3] = position;
                            Tray[position] = 4;
                            mCleanTicksLeft = 5 * (int)Number(args[1], 1, 100);
                        }
                        return "";
                    }
                case "ENGY":
                    HighVoltageEnabled = Number(argument, 0, 1) == 1;
                    if (!HighVoltageEnabled)
                        mHighVoltageUntil = DateTime.MinValue;
                    return "";
                case "COND:ELECTRICITY":
                    mVoltage = Number(args[0], -30, 30);
                    mCurrentLimit = Number(args[1], 0, 300);
                    mPowerLimit = Number(args[2], 0, 300);
                    mInletVial = (int)Number(args[4], 1, 50);
                    mOutletVial = (int)Number(args[5], 1, 50);
                    if (HighVoltageEnabled)
                        mHighVoltageUntil = DateTime.UtcNow.AddSeconds(Number(args[3], 0, 10000));
                    return "";
                case "ACT:REPLREMAININGTIME?": return (mCleanTicksLeft / 10.0).ToString("0.0", Invariant);
                case "STRT":
                    {
                        // The method runs as list 0: the replenishment (100), preconditioning (200) and
                        // injection (300) lists, the analysis (AnalysisTime seconds, the detectors' run
                        // records it), the postconditioning list (400).
                        if (CommandListRunning)
                            throw new InvalidOperationException();
                        List<string> method = new List<string>(), lines;
                        foreach (int number in new[] { 100, 200, 300 })
                            if (CommandLists.TryGetValue(number, out lines))
                                method.AddRange(lines);
                        method.Add("ISEQ ~ANALYSIS 1");
                        method.Add("WAIT " + AnalysisTime.ToString(Invariant));
                        method.Add("ISEQ ~ANALYSIS 0");
                        if (CommandLists.TryGetValue(400, out lines))
                            method.AddRange(lines);
                        CommandLists[0] = method;
                        return CommandList("COSY:STRT", "0");
                    }
                case "~ANALYSIS":
                    // The detectors' run starts, with the sample if one was injected since the last, or ends.
                    bool start = Number(argument, 0, 1) == 1;
                    foreach (CEDetectorModule detector in Server.Modules.OfType<CEDetectorModule>())
                        if (start)
                            detector.StartAnalysis(mSampleInjected);
                        else
                            detector.StopAnalysis();
                    mSampleInjected &= !start;
                    return "";
                case "ABRT":
                case "STOP":
                    foreach (CEDetectorModule detector in Server.Modules.OfType<CEDetectorModule>())
                        detector.StopAnalysis();
                    return base.Execute(header, argument);
                case "VIALHANDLER:UNLOADVIAL":
                    {
                        // The vial of this tray position goes back from the lifter that holds it.
                        int lifter = Array.IndexOf(Lifters, (int)Number(argument, 1, 50), 1);
                        return lifter > 0 ? Unload(lifter) : "";
                    }
                case "RINL": return Unload(1);
                case "ROUT": return Unload(2);
                case "RRPL": return Unload(3);
                case "LIFTER:OCCUPIED?":
                    {
                        int lifter = (int)Number(argument, 1, 3);
                        return lifter + "," + Lifters[lifter];
                    }
                case "LOFS?": return LoadOffset.ToString(Invariant);
                case "LIFTER:MOVETOINDEX":
                    LifterSteps[(int)Number(args[0], 1, 3)] = (int)Number(args[1], -60000, 0);
                    return "";
                case "LIFTER:GETINDEX?":
                    {
                        int lifter = (int)Number(argument, 1, 3);
                        return lifter + "," + LifterSteps[lifter];
                    }
                case "TRAY:GETVIALSTATE?":
                    {
                        // 0 in the tray, 1..3 on the inlet, outlet or replenish lifter, 4 none.
                        int position = (int)Number(argument, 1, 50);
                        return position + "," + (Tray[position] == 0 ? 4 : Tray[position] - 1);
                    }
                case "TRAY:MOVEVIAL":
                    {
                        Number(args[0], 1, 5);
                        int position = (int)Number(args[1], 1, 50);
                        // The tray turns at 25 positions a second.
                        int time = 40 * Math.Min(Math.Abs(position - TrayPosition), 50 - Math.Abs(position - TrayPosition));
                        TrayPosition = position;
                        Later(time, () => Raise("EF", 15510, position));
                        return "";
                    }
                default:
                    return base.Execute(header, argument);
            }
        }

        protected override bool Busy { get { return HighVoltageOn; } }

        protected override string Reset()
        {
            for (int valve = 0; valve < Valves.Length; valve++)
                Valves[valve] = 0;
            Resets++;
            SetNotReady(VialHandlerInitializing, true);
            Later(500, () =>
            {
                SetNotReady(VialHandlerInitializing, false);
                Raise("ES", VialHandlerReady, 0);
            });
            return "";
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield return "PRSC " + PressureControl.ToString(Invariant);
            yield return "CASSETTETEMPERATURE " + CassetteSetpoint.ToString("0.0", Invariant);
        }

        protected override IEnumerable<int> StateEvents()
        {
            yield return TrayDoorOpen ? 15110 : 15111;
            yield return (NotReadyBits & (VialHandlerInitializing | VialHandlerRunning)) != 0 ? 15090 : VialHandlerReady;
        }

        /// <summary>
        /// The signals: 0 the high voltage, 1 its current, 2 its power, 6 its leak current; 11 system pressure, 12 system vacuum, 13 replenish level sensing, 14 injection chamber and 15 external pressure
        /// (mbar, as the sensors read them); 22 the tray temperature (a disconnected sensor reads
        /// 62.57), 25 the cassette temperature, 26 and 27 the Peltier element's cold and hot side
        /// (°C, as ACT:PELTIERTEMPERATURE? reads them); 4001 the encoder and 4005 the motor current of
        /// the lifter ClosedLoopSetSigOut chose.
        /// </summary>
        protected override double? SignalValue(int signal)
        {
            double voltage = HighVoltage(), current = CircuitClosed ? 1000 * voltage / CapillaryResistance : 0;
            switch (signal)
            {
                case 0: return voltage;
                case 1: return current;
                case 2: return voltage * current / 1000;
                // The leak current through the insulation (100 GOhm).
                case 6: return voltage / 100;
                case 11: return Pressure + mPressureOffset;
                case 12: return Vacuum + mVacuumOffset;
                case 13: return LevelVacuum;
                case 14: return Injection;
                case 15: return ExternalPressure;
                case 22: return TraySensorConnected ? Ambient : 62.57;
                case 25: return CassetteTemperature;
                case 26: return PeltierCold;
                case 27: return PeltierHot;
                case 4001: return LifterEncoder(mSignalOutLifter, SampleTime);
                case 4005: return LifterCurrent(mSignalOutLifter, SampleTime);
                default: return null;
            }
        }

        /// <summary>The high voltage signals go out in V (1000 counts a kV), 0.1 uA and mW; the others as the base sends them.</summary>
        protected override int SignalCounts(int signal, out string unit)
        {
            switch (signal)
            {
                case 0: unit = "kV"; return 1000;
                case 1:
                case 6: unit = "uA"; return 10;
                case 2: unit = "W"; return 1000;
                case 4001: unit = "steps"; return 1;
                case 4005: unit = "mA"; return 1;
                default: return base.SignalCounts(signal, out unit);
            }
        }

        /// <summary>Signals chosen while the monitor runs are sent from then on.</summary>
        protected override bool RechoosesRunningSignals { get { return true; } }

        protected override string TestText(string name)
        {
            // The vial sensor's reference pin: "position, width".
            if (name == "MarkerWidth")
                return string.Format(Invariant, "0, {0:0}\n", MarkerWidth);
            // The lift fingers' deviation from the centre and clearance to the tray: "lifter, steps, steps".
            int lifter = Array.IndexOf(new[] { "", "OffsetInlt", "OffsetOutl", "OffsetRepl" }, name);
            return lifter > 0 ? string.Format(Invariant, "{0}, {1}, {2}\n", lifter, LiftFingerDeviation[lifter], LiftFingerClearance[lifter]) : null;
        }

        protected override void TickModule(DateTime now)
        {
            lock (Sync)
            {
                if (PressureOn)
                {
                    // The pumps drive pressure and vacuum a fifth of the way to their operating
                    // values each 100 ms tick; the pump (1) and vacuum valve (2) stay open until they are there.
                    Pressure += (OperatingPressure - Pressure) / 5;
                    Vacuum += (OperatingVacuum - Vacuum) / 5;
                    if (PressureControl == 1)
                        SwitchValve(1, Math.Abs(Pressure - OperatingPressure) > 5 ? 1 : 0);
                    int vacuumValve = Math.Abs(Vacuum - OperatingVacuum) > 5 ? 1 : 0;
                    if (PressureControl == 1 && Valves[2] != vacuumValve)
                    {
                        Valves[2] = vacuumValve;
                        Raise("ES", 15052 + vacuumValve, 0);
                    }
                }
                else if (PressureControl == 0)
                {
                    // Released: both vent to ambient, the pressure side unless the supply valve (9)
                    // closes it off: then the pump valve (1) fills it through valve 8 (a fifth of the
                    // way each tick) or through the rise (6) and fall (7) valves at their rates
                    // (mbar/s); with the pump valve closed it is sealed and leaks slowly.
                    Vacuum -= Vacuum / 5;
                    if (Valves[9] == 0)
                        Pressure -= Pressure / 5;
                    else if (Valves[1] == 1 && Valves[8] == 1)
                        Pressure += (OperatingPressure - Pressure) / 5;
                    else if (Valves[1] == 1)
                        Pressure = Math.Min(OperatingPressure, Pressure + (Valves[6] * RiseValveRate + Valves[7] * FallValveRate) / 10);
                    else
                        Pressure -= Math.Sign(Pressure) * Math.Min(Math.Abs(Pressure), 0.01);
                }
                else
                {
                    // Control off with the system sealed (PRSC 2, 4): both leak slowly to ambient
                    // (0.1 mbar/s), a lowering (4) vents the pressure, the release valve (8) by 2.5 % a tick
                    // while valve 9 does not close it off, the vent
                    // valve (3) and, slower, the empty valve (4) the vacuum.
                    Pressure -= Math.Sign(Pressure) * Math.Min(Math.Abs(Pressure), 0.01);
                    Vacuum -= Math.Sign(Vacuum) * Math.Min(Math.Abs(Vacuum), 0.01);
                    if (PressureControl == 4)
                        Pressure -= Pressure / 10;
                    else if (Valves[8] == 1 && Valves[9] == 0)
                        Pressure -= Pressure / 40;
                }
                // The injection chamber vents with valve 9 off; on, with the system held, the rise (6) and fall (7) valves drive it
                // towards the system pressure and vacuum at their rates; closed, it leaks 0.1 mbar/s.
                if (Valves[9] == 0)
                    Injection -= Injection / 5;
                else if (PressureOn && Valves[6] + Valves[7] > 0)
                    Injection = Math.Max(Vacuum, Math.Min(Pressure, Injection + (Valves[6] * RiseValveRate - Valves[7] * FallValveRate) / 10));
                else
                    Injection -= Math.Sign(Injection) * Math.Min(Math.Abs(Injection), 0.01);
                bool inletOpen = Valves[11] == 1 && Valves[10] == 0 && Lifters[1] == 0, outletOpen = Valves[12] == 1 && Lifters[2] == 0;
                if (mSupplyOn)
                    ExternalPressure = Math.Min(ExternalSupply, mSupplyLimit) * (inletOpen ? 0 : outletOpen ? Restriction : 1);
                else if (inletOpen || outletOpen)
                    ExternalPressure -= ExternalPressure / 10;
                else
                    ExternalPressure -= Math.Sign(ExternalPressure) * Math.Min(Math.Abs(ExternalPressure), 0.01);
                // The replenish vial's level sensing line: with a vial on the replenish lifter, valve 5 puts it on the
                // system vacuum; off, it is open to ambient; it follows by a fifth a tick.
                LevelVacuum += ((Valves[5] == 1 && Lifters[3] != 0 ? Vacuum : 0) - LevelVacuum) / 5;
                // The fill valve (3) lets the pressure through to the vacuum side.
                if (!PressureOn && Valves[3] == 1)
                {
                    Vacuum -= Vacuum / 5;
                    Pressure -= Pressure / 20;
                }
                else if (!PressureOn && Valves[4] == 1)
                    Vacuum -= Vacuum / 40;
                // The pump runs a second at least (its start-up).
                if (PressureControl == 1 && (NotReadyBits & (PressureBuilding | VacuumBuilding)) != 0
                    && AtOperatingPressure && now - mPumpStarted >= TimeSpan.FromSeconds(1))
                {
                    SetNotReady(PressureBuilding | VacuumBuilding, false);
                    Raise("ES", 15020, 0);
                }
                if (mPressureCommandPending && (PressureControl == 1 ? AtOperatingPressure
                    : PressureControl == 4 ? Math.Abs(Pressure) < 5 : !PressureOn && Math.Abs(Pressure) < 5 && Math.Abs(Vacuum) < 5))
                {
                    mPressureCommandPending = false;
                    Raise("EF", 15561, 0);
                }
                if (PressureControl == 4 && Math.Abs(Pressure) < 5 && Valves[3] == 1 && Valves[4] == 1)
                    TubesFlushedSeconds += 0.1;
                if (HighVoltageOn)
                    HighVoltageSeconds += 0.1;
                if (mCleanTicksLeft > 0 && --mCleanTicksLeft % 5 == 0)
                {
                    TubeCleaningCycles++;
                    if (mCleanTicksLeft == 0)
                        Raise("EF", 15620, 0);
                }
                double target = CassetteControl ? CassetteSetpoint : Ambient;
                CassetteTemperature += (target - CassetteTemperature) / 50;
                // The cassette at its setpoint: ready for a start (129), once a setpoint.
                if (CassetteControl && !mSetpointReached && Math.Abs(CassetteSetpoint - CassetteTemperature) < 0.1)
                {
                    mSetpointReached = true;
                    Raise("ES", 129, 0);
                }
            }
        }

        /// <summary>Pressure and vacuum are held (PRSC 1 or 3), not released (0, 2) or lowered (4).</summary>
        private bool PressureOn { get { return PressureControl == 1 || PressureControl == 3; } }

        private bool HighVoltageOn { get { return HighVoltageEnabled && DateTime.UtcNow < mHighVoltageUntil && (!TopCoverOpen || TopCoverSimulated); } }

        /// <summary>The current flows through the capillary while both its ends stand in the vials.</summary>
        private bool CircuitClosed { get { return Lifters[1] == mInletVial && Lifters[2] == mOutletVial; } }

        /// <summary>The voltage applied (kV) now.</summary>
        public double AppliedVoltage { get { return HighVoltage(); } }

        /// <summary>The voltage applied (kV): the setpoint, lowered as far as the current and power limits ask.</summary>
        private double HighVoltage()
        {
            if (!HighVoltageOn)
                return 0;
            double voltage = Math.Abs(mVoltage);
            if (CircuitClosed)
                voltage = Math.Min(voltage, Math.Min(mCurrentLimit * CapillaryResistance / 1000, Math.Sqrt(mPowerLimit * CapillaryResistance)));
            return Math.Sign(mVoltage) * voltage;
        }

        private bool AtOperatingPressure { get { return Pressure > 0.98 * OperatingPressure && Vacuum < 0.98 * OperatingVacuum; } }

        /// <summary>Switches a valve the module itself drives, with its state event if it changes.</summary>
        private void SwitchValve(int valve, int state)
        {
            if (Valves[valve] != state)
            {
                Valves[valve] = state;
                Raise("ES", 15048 + 2 * valve + state, 0);
            }
        }

        private string Unload(int lifter)
        {
            int position = Lifters[lifter];
            if (position != 0)
                Tray[position] = 1;
            Lifters[lifter] = 0;
            Later(LifterMoveTime, () => { Raise("EF", 15550, lifter); Raise("ES", VialHandlerReady, 0); });
            return "";
        }

    }

    /// <summary>
    /// The CE module's detector: its deuterium lamp (LAMP 1 ignites it, event 7404 once it is on
    /// a second later; ACT:LAMP? 0 off, 2 igniting, 1 on), the lamp's on-time counter D_ON in
    /// seconds (ACT:CNT? "D_ON": name,0,value,limit), peak width (PKWD), its eight signals
    /// (SIG1..SIG8 wavelength,bandwidth,reference,bandwidth; SIGn? gives them), PREP (event 109), the
    /// baseline of its signals (BaselineNoise, BaselineDrift), a run started by the CE module (the
    /// sample's peak in it); its actual values (ACT:LAMP, ACT:CNT "D_ON") go on MO as MONI:STRT chooses them.
    /// </summary>
    public sealed class CEDetectorModule : CEModuleBase
    {
        public CEDetectorModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            Counters["D_ON"] = 0;
            PeakWidth = 4;
        }

        /// <summary>0 off, 2 igniting, 1 on.</summary>
        public int Lamp { get; private set; }
        public int PeakWidth { get; private set; }
        private readonly string[] mSignals = Enumerable.Repeat("254,4,360,100", 8).ToArray();

        protected override string Execute(string header, string argument)
        {
            switch (header)
            {
                case "LAMP":
                    if (Number(argument, 0, 1) == 0)
                        Lamp = 0;
                    else if (Lamp == 0)
                    {
                        Lamp = 2;
                        Later(1000, () => { Lamp = 1; Raise("EF", 7404, 0); });
                    }
                    return "";
                case "ACT:LAMP?": return Lamp.ToString(Invariant);
                case "LAMP?": return Lamp == 0 ? "0" : "1";
                case "ACT:CNT?":
                    return Counter(argument.Trim('"'));
                case "PKWD": PeakWidth = (int)Number(argument, 0, 10); return "";
                case "PKWD?": return PeakWidth.ToString(Invariant);
                case "PREP":
                    Raise("ES", 109, 0);
                    return "";
                default:
                    int signal = header.Length >= 4 && header.StartsWith("SIG", StringComparison.Ordinal) ? header[3] - '0' : 0;
                    if (signal >= 1 && signal <= 8 && header.Length == (header.EndsWith("?", StringComparison.Ordinal) ? 5 : 4))
                    {
                        if (header.EndsWith("?", StringComparison.Ordinal))
                            return mSignals[signal - 1];
                        mSignals[signal - 1] = argument.Trim();
                        return "";
                    }
                    return base.Execute(header, argument);
            }
        }

        protected override string Reset()
        {
            return "";
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield return "LAMP " + (Lamp == 0 ? "0" : "1");
            yield return "PKWD " + PeakWidth.ToString(Invariant);
        }

        protected override string Actuals()
        {
            lock (Sync)
                return "ACT:LAMP " + Lamp.ToString(Invariant) + ";ACT:CNT " + Counter("D_ON");
        }

        /// <summary>Ready for a start (129).</summary>
        protected override IEnumerable<int> StateEvents()
        {
            yield return 129;
        }

        /// <summary>The baseline's noise, peak to peak (mAU; 0: a steady baseline).</summary>
        public double BaselineNoise { get; set; }
        /// <summary>The baseline's drift (mAU an hour of the sample clock).</summary>
        public double BaselineDrift { get; set; }
        private readonly Random mNoise = new Random(7151);
        private readonly DateTime mSwitchedOn = DateTime.UtcNow;

        /// <summary>
        /// The sample's peak in a run that carries it: its height (mAU), its migration time from the run's start and its
        /// width (the bell's standard deviation), in seconds of the sample clock.
        /// </summary>
        public double PeakHeight { get; set; } = 20;
        public double MigrationTime { get; set; } = 6;
        public double PeakSeconds { get; set; } = 0.1;
        private bool mRunStartDue, mRunSample, mSamplePassing;
        private DateTime mRunStart;

        /// <summary>Signals 0 and 1 (SIG1, SIG2): the absorbance (AU), its baseline drifting since the detector was switched on, with its noise and the sample's peak.</summary>
        protected override double? SignalValue(int signal)
        {
            if (signal != 0 && signal != 1)
                return null;
            double hours = (SampleTime - mSwitchedOn).TotalHours * SamplePace;
            double fromPeak = (SampleTime - mRunStart).TotalSeconds * SamplePace - MigrationTime;
            double peak = mSamplePassing ? PeakHeight * Math.Exp(-fromPeak * fromPeak / (2 * PeakSeconds * PeakSeconds)) : 0;
            return (BaselineDrift * hours + BaselineNoise * (mNoise.NextDouble() - 0.5) + peak) / 1000;
        }

        /// <summary>The absorbance in 2^21 counts an AU.</summary>
        protected override int SignalCounts(int signal, out string unit)
        {
            unit = "AU";
            return 1 << 21;
        }

        protected override void TickModule(DateTime now)
        {
            lock (Sync)
            {
                if (Lamp == 1)
                    Counters["D_ON"] += 0.1;
                // The run starts with a tick: the samples before it go out first, its own from the next sample on.
                if (mRunStartDue)
                {
                    TickSignalMonitor(now);
                    SendMonitorStart(++mRuns);
                    mRunStart = SampleTime;
                    mSamplePassing = mRunSample;
                    mRunStartDue = false;
                    SendsRunData = true;
                }
            }
        }

        /// <summary>
        /// A run starts (the CE module's analysis, with the sample or without), at the first tick RunStartDelay after the
        /// start signal: the running monitor marks it with a monitor start record and sends its samples also as run data.
        /// </summary>
        public void StartAnalysis(bool sample)
        {
            Later(RunStartDelay, () => { mRunStartDue = true; mRunSample = sample; });
        }

        /// <summary>The run ends: its last samples go out, the monitor's data no longer as run data.</summary>
        public void StopAnalysis()
        {
            lock (Sync)
            {
                if (SendsRunData)
                    TickSignalMonitor(DateTime.UtcNow);
                SendsRunData = mSamplePassing = mRunStartDue = false;
            }
        }

        /// <summary>How long the detector takes to start a run (ms).</summary>
        public int RunStartDelay { get; set; } = 200;

        private int mRuns;

        private string Counter(string name)
        {
            double value;
            if (!Counters.TryGetValue(name, out value))
                throw new ArgumentException(name);
            return string.Format(Invariant, "{0},0,{1:0},1000000", Quote(name), value);
        }
    }
}
