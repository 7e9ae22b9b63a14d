/*
 * Parses a firmware drawer reply of the form floor, hardware level, height code into drawer
 * properties. Both constructors go through Initialize. Initialize derives firmware openability
 * from the hardware level, splits the height code into a 4-bit height factor and flag bits, and
 * computes the floor used in firmware commands.
 */
using System;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.instance.ProjectSpecific.Houdini
{
    /// <summary>
    /// Provides information on a Houdini drawer
    /// </summary>
    public class DrawerInfo
    {
        public int Floor { get; private set; }
        public int FloorForFWCommands { get; private set; }

        public int HardwareLevel { get; private set; }
        public int HeightFactor { get; private set; }
        public bool IsDummy { get; private set; }
        public bool IsAutomated { get; private set; }
        public bool CanBeOpenedByFirmware { get; private set; }

        public DrawerInfo()
        {
            Initialize(0, 0, 0, 0);
        }
        public DrawerInfo(string replyValue, int floorOffset)
        {
            var tokens = replyValue.Split(',');
            // With fewer than three tokens Initialize is not called, and every property keeps its
            // default of 0 or false. Tokens beyond the third are ignored, and a non-numeric token
            // makes Convert.ToInt32 throw.
            if (tokens.Length > 2)
                Initialize(Convert.ToInt32(tokens[0]), // Floor
                           Convert.ToInt32(tokens[1]), // HardwareLevel
                           Convert.ToInt32(tokens[2]), // HeightFactor
                           floorOffset);
        }

        public override string ToString()
        {
            return "DrawerInfo - " +
                string.Format("{0}: {1}; {2}: {3}; ", "Floor", Floor, "FloorForFWCommands", FloorForFWCommands) +
                string.Format("{0}: {1}; ", "HardwareLevel", HardwareLevel) +
                string.Format("{0}: {1}; {2}: {3}; {4}: {5}; ", "HeightFactor", HeightFactor, "IsDummy", IsDummy, "IsAutomated", IsAutomated) +
                string.Format("{0}: {1}; ", "CanBeOpenedByFirmware", CanBeOpenedByFirmware);
        }

        private void Initialize(int floor, int hardwareLevel, int fwHeightFactor, int floorOffset)
        {
            Floor = floor;
            HardwareLevel = hardwareLevel;
            CanBeOpenedByFirmware = GetCanBeOpenedByFirmware(hardwareLevel);
            HeightFactor = CalculateDrawerHeightFactor(fwHeightFactor);
            IsDummy = GetIsDummy(fwHeightFactor);
            IsAutomated = GetIsAutomated(fwHeightFactor);
            // Dummy drawers get floor 0; otherwise the offset is subtracted, so floor 3 with
            // offset 1 gives 2.
            FloorForFWCommands = IsDummy ? 0 : (floor - floorOffset);
        }

        #region parse firmware reply

        /*
        Bit 4: Dummy sampler drawer
        Bit 3-0: hardware specific height factor.
        */

        private static int CalculateDrawerHeightFactor(int fwHeightFactor) => fwHeightFactor & 0x0F;
        private static bool GetIsDummy(int fwHeightFactor) => (fwHeightFactor & 0x10) > 0;
        /// <summary>
        /// Tests bit 4 or bit 0. Code 0x15 gives height factor 5, dummy and automated, while code
        /// 0x02 gives factor 2, not dummy and not automated.
        /// </summary>
        private static bool GetIsAutomated(int fwHeightFactor) => (fwHeightFactor & 0x11) > 0;
        /// <summary>
        /// Only hardware levels 5, 6 and 7 count as openable.
        /// </summary>
        private static bool GetCanBeOpenedByFirmware(int hardwareLevel) => new int[] { 5, 6, 7 }.Contains(hardwareLevel);

        #endregion
    }
}
