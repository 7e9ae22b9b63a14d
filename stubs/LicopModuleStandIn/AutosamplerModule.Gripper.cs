// Stand-in for an LC instrument (see Program.cs): what the autosampler adds for the sampler
// plug-in's gripper tools: its gripper takes the vial of a tray position and puts it back, and it
// keeps the alignment of the tray to the arm. Not a model of real hardware.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Gripper: TRAY:PICK n takes the vial of position n (the arm moves there; refused while the
    /// gripper holds one or the position is empty), TRAY:PUT n puts the held vial into position n
    /// (refused when it holds none or the position is taken); both end with the arm's move events.
    /// Tray alignment: TRAY:ALIG x,theta stores the X and theta offsets (mm, at most 2 either way),
    /// TRAY:ALIG? gives them back.
    /// </summary>
    public sealed partial class AutosamplerModule
    {
        private const double MaximumAlignment = 2;

        /// <summary>The tray position whose vial the gripper holds, 0 for none.</summary>
        public int HeldVial { get; private set; }

        /// <summary>The tray positions that hold no vial (all others hold one).</summary>
        public HashSet<int> EmptyPositions { get; } = new HashSet<int>();

        /// <summary>The stored tray alignment: X and theta offset (mm).</summary>
        public double[] TrayAlignment { get; } = new double[2];

        private string Gripper(string header, string argument)
        {
            switch (header)
            {
                case "TRAY:PICK":
                    {
                        int vial = (int)Number(argument, 1, 200);
                        if (HeldVial != 0 || EmptyPositions.Contains(vial))
                            throw new InvalidOperationException(header);
                        HeldVial = vial;
                        EmptyPositions.Add(vial);
                        return Move("X", vial * 100);
                    }
                case "TRAY:PUT":
                    {
                        int vial = (int)Number(argument, 1, 200);
                        if (HeldVial == 0 || !EmptyPositions.Contains(vial))
                            throw new InvalidOperationException(header);
                        HeldVial = 0;
                        EmptyPositions.Remove(vial);
                        return Move("X", vial * 100);
                    }
                case "TRAY:ALIG":
                    {
                        string[] offsets = argument.Split(',');
                        if (offsets.Length != 2)
                            throw new ArgumentException(argument);
                        double x = Number(offsets[0].Trim(), -MaximumAlignment, MaximumAlignment);
                        TrayAlignment[1] = Number(offsets[1].Trim(), -MaximumAlignment, MaximumAlignment);
                        TrayAlignment[0] = x;
                        return "";
                    }
                case "TRAY:ALIG?":
                    return string.Format(CultureInfo.InvariantCulture, "{0:0.000},{1:0.000}", TrayAlignment[0], TrayAlignment[1]);
                default:
                    return null;
            }
        }
    }
}
