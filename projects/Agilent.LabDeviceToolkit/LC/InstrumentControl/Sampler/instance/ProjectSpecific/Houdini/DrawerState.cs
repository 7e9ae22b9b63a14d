/*
 * Decodes an integer drawer status word into open, access, occupancy and lobby flags, then derives
 * the two LED states from them. Every constructor funnels into Initialize with a hardware level
 * and the raw word. The parameterless and level-only forms pass 0, which yields a drawer that does
 * not exist, is idle and has both LEDs off.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.instance.ProjectSpecific.Houdini
{
    public class DrawerState
    {
        public enum AccessStateType { Idle, SamplerAccess, RobotAccess, SamplerAndRobot }
        public enum LedState { Off, On, Blinking }

        /// <summary>
        /// Bit masks within the raw status word; bits 3, 6, 7 and 10 and above are not decoded.
        /// </summary>
        private const int FlagOpened = 0x00000001;
        private const int FlagSamplerAcc = 0x00000002;
        private const int FlagRobotAcc = 0x00000004;
        private const int FlagFrontOcc = 0x00000010;
        private const int FlagFrontLobby = 0x00000020;
        private const int FlagRearOcc = 0x00000100;
        private const int FlagRearLobby = 0x00000200;

        public int HardwareLevel { get; private set; }
        public bool IsExisting { get; private set; }

        /// <summary>
        /// Is true if the drawer is completely open
        /// </summary>
        public bool IsOpened { get; private set; }

        public AccessStateType AccessState { get; private set; }

        /// <summary>
        /// Is true if the drawer is accessed by the sampler or the robot
        /// </summary>
        public bool IsAccessed => AccessState != AccessStateType.Idle;

        public bool IsFrontOccupied { get; private set; }
        public bool IsFrontInLobby { get; private set; }

        public bool IsRearOccupied { get; private set; }
        public bool IsRearInLobby { get; private set; }

        public LedState LedLower { get; private set; }
        public LedState LedUpper { get; private set; }

        public DrawerState()
        {
            Initialize(0, 0);
        }
        public DrawerState(int hardwareLevel)
        {
            Initialize(hardwareLevel, 0);
        }

        /// <summary>
        /// The reply is parsed as a plain decimal integer; if parsing fails, the given hardware
        /// level is discarded too and the state holds all defaults.
        /// </summary>
        public DrawerState(int hardwareLevel, string replyValue)
        {
            if (int.TryParse(replyValue, out int convertedReply))
                Initialize(hardwareLevel, convertedReply);
            else
                Initialize(0, 0);
        }

        public override string ToString()
        {
            return (IsOpened ? "[*] " : "    ") +
                "DrawerState - " +
                string.Format("{0}: {1}; {2}: {3}; ", "HardwareLevel", HardwareLevel, "IsOpened", IsOpened) +
                string.Format("{0}: {1}; ", "IsExisting", IsExisting) +
                string.Format("{0}: {1}; ", "AccessState", AccessState) +
                string.Format("{0}: {1}; {2}: {3}; ", "IsFrontOccupied", IsFrontOccupied, "IsFrontInLobby", IsFrontInLobby) +
                string.Format("{0}: {1}; {2}: {3}; ", "IsRearOccupied", IsRearOccupied, "IsRearInLobby", IsRearInLobby) +
                string.Format("{0}: {1}; {2}: {3}; ", "LedLower", LedLower, "LedUpper", LedUpper);
        }

        /// <summary>
        /// The first parameter is stored as HardwareLevel. Any nonzero word counts as existing,
        /// even one with none of the flag bits set.
        /// </summary>
        private void Initialize(int floor, int raw)
        {
            HardwareLevel = floor;
            IsExisting    = (raw != 0);
            IsOpened      = ((raw & FlagOpened) == FlagOpened);

            bool bSmpAccess  = ((raw & FlagSamplerAcc) == FlagSamplerAcc);
            bool bRobotAccess = ((raw & FlagRobotAcc) == FlagRobotAcc);
            // Both access bits set gives SamplerAndRobot; for example 0x6 (6) has both the sampler
            // and robot bits.
            AccessState = !bSmpAccess && !bRobotAccess
                ? AccessStateType.Idle
                : bSmpAccess && !bRobotAccess
                    ? AccessStateType.SamplerAccess
                    : !bSmpAccess && bRobotAccess
                        ? AccessStateType.RobotAccess
                        : AccessStateType.SamplerAndRobot;

            IsFrontOccupied  = ((raw & FlagFrontOcc) == FlagFrontOcc);
            IsFrontInLobby   = ((raw & FlagFrontLobby) == FlagFrontLobby);
            IsRearOccupied   = ((raw & FlagRearOcc) == FlagRearOcc);
            IsRearInLobby    = ((raw & FlagRearLobby) == FlagRearLobby);

            // initialize drawers' leds
            if (IsAccessed)
            {
                LedLower = LedState.Blinking;
                LedUpper = LedState.Blinking;
            }
            else
            {
                // Lower follows the front slot and upper the rear, so 0x10 (16) gives lower On and
                // upper Off.
                LedLower = IsFrontOccupied ? LedState.On : LedState.Off;
                LedUpper = IsRearOccupied ? LedState.On : LedState.Off;
            }
        }

    }
}
