// Stand-in for an LC instrument (see Program.cs): an autosampler (ALS) with the door, indoor light,
// trays and transport the sampler plug-in's tests and tools drive. It keeps the arm's axis
// positions, answers from them and reports each finished move; the torque an axis needs grows with
// the distance it travelled. Not a model of real hardware.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Autosampler: MONA:DOOR? (1 closed), door events 4030 (opened)
    /// and 4031 (closed) when the operator (OpenDoor, CloseDoor) moves the door; LGHT 0/1;
    /// TRAY:TYPE? (left and right tray code), EXTTRAY?; moves of the arm (TRAY:MOVE vial,
    /// TRAY:MOVX/MOVZ/MOVT/MOVG steps, TRAY:HOME, TRAY:PARK, NDLE position, SRNG) and of the injection valve
    /// (VLVE 0 mainpass, 2 bypass) that end with event 4016 (an arm move also with 4001); MONA:NMV? (needle,
    /// valve); IVOL; TRAY:ENC? axis (the axis, its encoder count and position, theta's position);
    /// MONA:TRQ axis,1 watches the torque of an axis, MONA:TRQ? gives "min,max,average" of its
    /// last move; RSET resets the transport (ready event 109); CNON takes the needle up for its change,
    /// CNOF back into the seat (each ending with event 4260). For an automation interface
    /// (AutomationInterfaceSerial): MAMI:SER?, plate MAMI:PLTE 0/1 and side door MAMI:DOOR 0/1
    /// (event 4260 when done), MAMI:PLTE?, MAMI:DOOR?. It reports itself initialized (state event 4023).
    /// </summary>
    public sealed partial class AutosamplerModule : StandInModule
    {
        private const int MoveDone = 4016;
        private const int ArmMoveDone = 4001;
        /// <summary>An injector step (needle, syringe, valve) is done.</summary>
        private const int StepDone = 129;
        private const int MechanicsDone = 4260;
        private const int DoorOpened = 4030;
        private const int DoorClosed = 4031;
        private static readonly string[] AxisNames = { "X", "Z", "T", "G" };
        private readonly Dictionary<string, int> mPositions = AxisNames.ToDictionary(axis => axis, axis => 0);
        private readonly Dictionary<string, int> mLastTravel = AxisNames.ToDictionary(axis => axis, axis => 0);
        private int mWatchedAxis = -1;
        /// <summary>Where TRAY:PARK takes the arm: up, at the far end of its X travel.</summary>
        public const int ParkX = -30000;

        public AutosamplerModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            DoorIsClosed = true;
            InjectionVolume = 1;
            LeftTray = 1;
        }

        public bool DoorIsClosed { get; private set; }
        public bool LightOn { get; private set; }
        /// <summary>The needle: 0 up, 1 in the seat, 2 in a vial.</summary>
        public int Needle { get; private set; }
        /// <summary>The needle is out for its change (CNON until CNOF).</summary>
        public bool NeedleChange { get; private set; }
        /// <summary>The injection valve is in bypass (VLVE 2), else in mainpass (VLVE 0).</summary>
        public bool Bypassed { get; private set; }
        public double InjectionVolume { get; private set; }
        public int LeftTray { get; set; }
        /// <summary>The serial number of the automation interface the sampler serves (OPT? then holds AI), null for none.</summary>
        public string AutomationInterfaceSerial { get; set; }
        /// <summary>Automation interface: the plate is moved in (MAMI:PLTE 1), else ejected.</summary>
        public bool PlateIn { get; private set; }
        /// <summary>Automation interface: the side door is open (MAMI:DOOR 1).</summary>
        public bool SideDoorOpen { get; private set; }
        public int RightTray { get; set; }
        /// <summary>The commands the sampler accepted, in their order.</summary>
        public List<string> Received { get; } = new List<string>();

        /// <summary>The operator opens the sampler's door.</summary>
        public void OpenDoor()
        {
            lock (Sync)
            {
                DoorIsClosed = false;
                Raise("ES", DoorOpened, 0);
            }
        }

        /// <summary>The operator closes the sampler's door.</summary>
        public void CloseDoor()
        {
            lock (Sync)
            {
                DoorIsClosed = true;
                Raise("ES", DoorClosed, 0);
            }
        }

        public int Position(string axis)
        {
            lock (Sync)
                return mPositions[axis];
        }

        /// <summary>Commands the sampler refuses (RE 0003), as a sampler in a state that does not allow them.</summary>
        public HashSet<string> Refused { get; } = new HashSet<string>();

        protected override string Execute(string header, string argument)
        {
            if (Refused.Contains(header))
                throw new InvalidOperationException(header);
            string value = Answer(header, argument);
            if (value != null)
                Received.Add((header + " " + argument).Trim());
            return value;
        }

        private string Answer(string header, string argument)
        {
            switch (header)
            {
                case "MONA:DOOR?": return DoorIsClosed ? "1" : "0";
                case "LGHT": LightOn = Number(argument, 0, 1) == 1; return "";
                case "LGHT?": return LightOn ? "1" : "0";
                case "TRAY:TYPE?": return LeftTray.ToString(Invariant) + "," + RightTray.ToString(Invariant);
                case "EXTTRAY?": return "0";
                case "TRAY:MOVE": return Move("X", (int)Number(argument, 1, 200) * 100);
                case "TRAY:MOVX": return Move("X", (int)Number(argument, -30000, 30000));
                case "TRAY:MOVZ": return Move("Z", (int)Number(argument, -30000, 30000));
                case "TRAY:MOVT": return Move("T", (int)Number(argument, -30000, 30000));
                case "TRAY:MOVG": return Move("G", (int)Number(argument, -30000, 30000));
                case "NDLE":
                    Needle = (int)Number(argument.Split(',')[0], 0, 2);
                    foreach (string axis in AxisNames)
                        Move(axis, 0);
                    After(60, () => Raise("EF", StepDone, 0));
                    return "";
                case "TRAY:PARK":
                    mPositions["Z"] = 0;
                    return Move("X", ParkX);
                case "CNON":
                case "CNOF":
                    NeedleChange = header == "CNON";
                    Needle = NeedleChange ? 0 : 1;
                    After(100, () => Raise("EF", MechanicsDone, 0));
                    return "";
                case "TRAY:HOME":
                case "SRNG":
                    foreach (string axis in AxisNames)
                        Move(axis, 0);
                    if (header == "SRNG")
                        After(60, () => Raise("EF", StepDone, 0));
                    return "";
                case "VLVE":
                    Bypassed = Number(argument.Split(',')[0], 0, 2) == 2;
                    After(50, () => Raise("EF", MoveDone, 0));
                    After(60, () => Raise("EF", StepDone, 0));
                    return "";
                case "MONA:NMV?":
                    return string.Format(Invariant, "{0},0,{1}", Needle == 2 ? 3 : Needle, Bypassed ? 2 : 1);
                case "IVOL": InjectionVolume = Number(argument, 0.1, 100); return "";
                case "IVOL?": return InjectionVolume.ToString("0.00", Invariant);
                case "TRAY:ENC?":
                    return string.Format(Invariant, "{0},{1},{1},{2}", argument.Trim(), mPositions[AxisNames[(int)Number(argument, 0, 3)]], mPositions["T"]);
                case "MONA:TRQ":
                    mWatchedAxis = (int)Number(argument.Split(',')[0], 0, 3);
                    return "";
                case "MONA:TRQ?":
                    return Torque();
                case "RSET":
                    foreach (string axis in AxisNames)
                        Move(axis, 0);
                    After(200, () => Raise("ES", 109, 0));
                    return "";
                case "MAMI:SER?": return AutomationInterfaceSerial == null ? null : Quote(AutomationInterfaceSerial);
                case "MAMI:PLTE":
                    PlateIn = Number(argument, 0, 1) == 1;
                    After(100, () => Raise("EF", MechanicsDone, 0));
                    return "";
                case "MAMI:PLTE?": return PlateIn ? "1" : "0";
                case "MAMI:DOOR":
                    SideDoorOpen = Number(argument, 0, 1) == 1;
                    After(100, () => Raise("EF", MechanicsDone, 0));
                    return "";
                case "MAMI:DOOR?": return SideDoorOpen ? "1" : "0";
                case "ACT:APOS?":
                    return string.Format(Invariant, "1,1,{0},{1}", 1 + Math.Abs(mPositions["X"]) / 1000, 1);
                default:
                    return ListCommand(header, argument) ?? Gripper(header, argument);
            }
        }

        /// <summary>Moves an axis; the move ends 50 ms later with events 4016 and 4001 (the arm's).</summary>
        private string Move(string axis, int target)
        {
            mLastTravel[axis] = Math.Abs(target - mPositions[axis]);
            mPositions[axis] = target;
            After(50, () => { Raise("EF", MoveDone, 0); Raise("EF", ArmMoveDone, 0); });
            return "";
        }

        /// <summary>The watched axis' torque over its last move: a base friction plus a share of the distance travelled.</summary>
        private string Torque()
        {
            if (mWatchedAxis < 0)
                throw new InvalidOperationException();
            int travel = mLastTravel[AxisNames[mWatchedAxis]];
            int average = 20 + 5 * mWatchedAxis + travel / 1000;
            return string.Format(Invariant, "{0},{1},{2}", average - 3, average + 4, average);
        }

        private void After(int milliseconds, Action action)
        {
            System.Threading.Tasks.Task.Delay(milliseconds).ContinueWith(_ =>
            {
                lock (Sync)
                    action();
            });
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield return "LGHT " + (LightOn ? "1" : "0");
        }

        /// <summary>The sampler is initialized (state 4023 of its SamplerInit state machine).</summary>
        protected override IEnumerable<int> StateEvents()
        {
            yield return 4023;
        }
    }
    /// <summary>An automation interface that hands plates to a sampler; the sampler answers for it.</summary>
    public sealed class AutomationInterfaceModule : StandInModule
    {
        public AutomationInterfaceModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
        }

        protected override string Execute(string header, string argument)
        {
            return null;
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield break;
        }
    }
}
