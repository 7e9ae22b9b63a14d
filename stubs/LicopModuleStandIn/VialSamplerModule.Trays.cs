// Stand-in for an LC instrument (see Program.cs): the vial sampler's trays and the vials its gripper
// moves, as the gripper verification drives them. Not a model of real hardware.
using System;
using System.Collections.Generic;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Trays: TRAY:TYPE? its two trays (Trays, "left,right" tray codes: 104 and 102 the 50-vial trays,
    /// 107 the 66-vial tray, 101 the 18-vial tray of a G7157, 0 none), EXTTRAY? 0 (no external tray).
    /// MOVV from,to: the gripper takes the vial at position from and puts it into position to (the
    /// same position puts it back), ending with the transport's event 34215; refused without a tray,
    /// when from holds no vial or another position to holds one.
    /// </summary>
    public sealed partial class VialSamplerModule
    {
        public string Trays { get; set; }

        /// <summary>The vial positions that hold no vial (all others hold one).</summary>
        public HashSet<int> EmptyPositions { get; } = new HashSet<int>();

        private string TrayCommand(string header, string argument)
        {
            switch (header)
            {
                case "TRAY:TYPE?": return Trays;
                case "EXTTRAY?": return "0";
                case "MOVV":
                    {
                        string[] positions = argument.Split(',');
                        if (positions.Length != 2)
                            throw new ArgumentException(argument);
                        int from = (int)Number(positions[0].Trim(), 1, 999999999);
                        int to = (int)Number(positions[1].Trim(), 1, 999999999);
                        if (Trays == "0,0" || EmptyPositions.Contains(from) || (to != from && !EmptyPositions.Contains(to)))
                            throw new InvalidOperationException(header);
                        EmptyPositions.Add(from);
                        EmptyPositions.Remove(to);
                        DriveEvent(DriveDone);
                        return "";
                    }
                default: return null;
            }
        }
    }
}
