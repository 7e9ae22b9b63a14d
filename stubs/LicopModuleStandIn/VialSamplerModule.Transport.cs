// Stand-in for an LC instrument (see Program.cs): the vial sampler's transport (drives 0 X, 1 Z,
// 2 theta, 3 gripper), its board and vial temperature and its sample cooler (option THERMOSTAT), as
// the torque verification drives them. A drive keeps its position; the torque over its last move
// grows with the distance travelled, and Z lifting and the gripper opening work against a load.
// Not a model of real hardware.
using System;

namespace LicopModuleStandIn
{
    /// <summary>
    /// The transport: HOME (all drives to 0) and ~ALS:AXIS:MOVE drive,direction,position,speed,
    /// acceleration,current end with event 34215, or with 34216 on a drive that stalls (it stays
    /// where it was); MONA:TRQ? drive gives "drive,torque" of its last move. ACT:BTMP? the board
    /// temperature; with the option THERMOSTAT ACT:VTEMP? the vial temperature, THRM:PWR 0/1 and
    /// THRM:PWR? the cooler. ~RDY? gives its state, "InternalError" while it has an internal error,
    /// "ServiceMode" while a part is out for maintenance (VialSamplerModule.Service.cs).
    /// </summary>
    public sealed partial class VialSamplerModule
    {
        private const int DriveDone = 34215;
        private const int DriveException = 34216;
        /// <summary>The highest position of each drive.</summary>
        private static readonly int[] DriveRange = { 80000, 25000, 7000, 2500 };
        /// <summary>The sign of a drive's torque on a move to higher positions.</summary>
        private static readonly int[] DriveSense = { -1, -1, 1, -1 };
        /// <summary>The torque a drive needs beyond its friction on a move to lower (Z: up) or higher (gripper: open) positions.</summary>
        private static readonly int[] LoadDown = { 0, 12, 0, 0 };
        private static readonly int[] LoadUp = { 0, 0, 0, 30 };
        private const int Friction = 20;
        private readonly int[] mDrivePositions = new int[4];
        private readonly int[] mLastDriveMove = new int[4];

        public double BoardTemperature { get; set; } = 25.0;
        public double VialTemperature { get; set; } = 4.0;
        public bool CoolerOn { get; set; }
        /// <summary>A drive (0..3) that stalls on each move, -1 for none.</summary>
        public int StalledDrive { get; set; } = -1;
        /// <summary>The sampler has an internal error (~RDY? says so).</summary>
        public bool InternalError { get; set; }

        public int DrivePosition(int drive)
        {
            lock (Sync)
                return mDrivePositions[drive];
        }

        private bool HasThermostat { get { return Options.Contains("THERMOSTAT"); } }

        private string Transport(string header, string argument)
        {
            switch (header)
            {
                case "HOME":
                    for (int drive = 0; drive < mDrivePositions.Length; drive++)
                        MoveDrive(drive, 0);
                    DriveEvent(StalledDrive < 0 ? DriveDone : DriveException);
                    return "";
                case "~ALS:AXIS:MOVE":
                    {
                        string[] parts = argument.Split(',');
                        if (parts.Length != 6)
                            throw new ArgumentException(argument);
                        int drive = (int)Number(parts[0], 0, 3);
                        int target = (int)Number(parts[2], 0, DriveRange[drive]);
                        bool moved = MoveDrive(drive, target);
                        DriveEvent(moved ? DriveDone : DriveException);
                        return "";
                    }
                case "MONA:TRQ?":
                    {
                        int drive = (int)Number(argument, 0, 3);
                        int move = mLastDriveMove[drive];
                        int torque = move == 0 ? 0 : Math.Sign(move) * DriveSense[drive] * (Friction + Math.Abs(move) / 1000 + (move < 0 ? LoadDown[drive] : LoadUp[drive]));
                        return string.Format(Invariant, "{0},{1}", drive, torque);
                    }
                case "~RDY?": return Quote(InternalError ? "InternalError" : ServicePosition != "" ? "ServiceMode" : NotReadyBits == 0 ? "Ready" : "NotReady");
                case "ACT:BTMP?": return BoardTemperature.ToString("0.00", Invariant);
                case "ACT:VTEMP?": return HasThermostat ? VialTemperature.ToString("0.00", Invariant) : null;
                case "THRM:PWR":
                    if (!HasThermostat)
                        return null;
                    CoolerOn = Number(argument, 0, 1) == 1;
                    return "";
                case "THRM:PWR?": return HasThermostat ? (CoolerOn ? "1" : "0") : null;
                default: return TrayCommand(header, argument);
            }
        }

        /// <summary>Moves a drive unless it stalls; false when it stalled.</summary>
        private bool MoveDrive(int drive, int target)
        {
            if (drive == StalledDrive)
                return false;
            mLastDriveMove[drive] = target - mDrivePositions[drive];
            mDrivePositions[drive] = target;
            return true;
        }

        /// <summary>The move's end event, 50 ms after its reply.</summary>
        private void DriveEvent(int code)
        {
            System.Threading.Tasks.Task.Delay(50).ContinueWith(_ =>
            {
                lock (Sync)
                    Raise("EF", code, 0);
            });
        }
    }
}
