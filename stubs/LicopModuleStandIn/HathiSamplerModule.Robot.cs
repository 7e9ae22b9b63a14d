// Stand-in for an LC instrument (see Program.cs): the arm (robot) of the open-bed sampler, its bed
// of drawers with racks and its service calibration, for the sampler's arm adjustment. Not a model
// of real hardware.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// The arm's service calibration: ROBOT:HOME (event 29520), ROBOT:SERVICE:ON/OFF (29581/29580),
    /// ROBOT:SERVICE:CALIB:ZERO forgets what was measured, ROBOT:SERVICE:MEASURE drawer measures a
    /// drawer's two end racks at once (29525 measured, 29526 when the drawer or a rack is missing;
    /// ~RDY? lists no busy robot service), ROBOT:SERVICE:CALIB:STORE stores the arm's tilt found
    /// by measuring the drawers 1 and 3, LIST "ROBOTCALIBPARAMS:S" tells the stored calibration, LIST "ROBOTCALIB_STATE" which drawers are measured.
    /// ACT:BED:DRAWERS? tells each drawer's presence (and lock), LIST "BED_LOCATIONS2" the racks on the bed.
    /// </summary>
    public sealed partial class HathiSamplerModule
    {
        /// <summary>Whether each drawer (1..3) is in.</summary>
        public bool[] DrawersIn { get; } = { true, true, true };

        /// <summary>The racks on the bed by drawer and rack position (1 left end, 2 centre, 3 right end): their type and serial.</summary>
        public Dictionary<Tuple<int, int>, Tuple<string, string>> Racks { get; } = new Dictionary<Tuple<int, int>, Tuple<string, string>>
        {
            { Tuple.Create(1, 1), Tuple.Create("TUBES_16MM", "R1001") },
            { Tuple.Create(1, 3), Tuple.Create("TUBES_16MM", "R1003") },
            { Tuple.Create(3, 1), Tuple.Create("TUBES_16MM", "R3001") },
            { Tuple.Create(3, 3), Tuple.Create("TUBES_16MM", "R3003") },
        };

        /// <summary>Whether the sampler lists "BED_LOCATIONS2"; if not, it refuses that list with code 501.</summary>
        public bool ListsBedLocations2 { get; set; } = true;

        /// <summary>The arm's true tilt about its axis (degrees) and its offset across (mm), which measuring the drawers 1 and 3 finds.</summary>
        public double ArmPhi { get; set; }
        public double ArmOffsetY { get; set; }

        /// <summary>The calibration stored in the sampler: tilt (degrees) and offset (mm).</summary>
        public double StoredPhi { get; private set; }
        public double StoredOffsetY { get; private set; }

        public bool RobotServiceMode { get; private set; }

        /// <summary>The drawers measured since the calibration values were last cleared.</summary>
        public HashSet<int> MeasuredDrawers { get; } = new HashSet<int>();

        private string Robot(string header, string argument)
        {
            switch (header)
            {
                case "~RDY?": return "";
                case "ACT:BED:DRAWERS?": return string.Join(",", DrawersIn.Select(d => d ? "1,0" : "0,0"));
                case "ROBOT:HOME":
                    After(200, () =>
                    {
                        ArmPosition = "0,1";
                        Raise("EF", 29520, 0);
                    });
                    return "";
                case "ROBOT:SERVICE:ON":
                case "ROBOT:SERVICE:OFF":
                    RobotServiceMode = header.EndsWith("ON");
                    Raise("EF", RobotServiceMode ? 29581 : 29580, 0);
                    return "";
                case "ROBOT:SERVICE:CALIB:ZERO":
                    InServiceMode();
                    MeasuredDrawers.Clear();
                    Raise("EF", 29525, 0);
                    return "";
                case "ROBOT:SERVICE:MEASURE":
                    {
                        InServiceMode();
                        int drawer = (int)Number(argument, 1, 100);
                        bool measurable = drawer <= DrawersIn.Length && DrawersIn[drawer - 1] && Racks.ContainsKey(Tuple.Create(drawer, 1)) && Racks.ContainsKey(Tuple.Create(drawer, 3));
                        if (measurable)
                            MeasuredDrawers.Add(drawer);
                        Raise("EF", measurable ? 29525 : 29526, 0);
                        return "";
                    }
                case "ROBOT:SERVICE:CALIB:STORE":
                    InServiceMode();
                    if (!MeasuredDrawers.Contains(1) || !MeasuredDrawers.Contains(3))
                        throw new InvalidOperationException("the tilt needs both end drawers measured");
                    StoredPhi = ArmPhi;
                    StoredOffsetY = ArmOffsetY;
                    Raise("EF", 29525, 0);
                    return "";
                default: return null;
            }
        }

        private void InServiceMode()
        {
            if (!RobotServiceMode)
                throw new InvalidOperationException("not in service mode");
        }

        private IEnumerable<string> RobotList(string name)
        {
            switch (name)
            {
                case "ROBOTCALIBPARAMS:S":
                    return new[] { string.Format(Invariant, "Global,NomToRobot(Phi={0:0.0000}, Off_y={1:0.000})", StoredPhi, StoredOffsetY) };
                case "ROBOTCALIB_STATE":
                    return Enumerable.Range(1, DrawersIn.Length).Select(d => string.Format(Invariant, "DRAWER{0},{1}", d, MeasuredDrawers.Contains(d) ? "MEASURED" : "NOT MEASURED"));
                case "BED_LOCATIONS2":
                    if (!ListsBedLocations2)
                        throw new NotSupportedException(name);
                    return Racks.Select(r => string.Format(Invariant, "{{\"DRAWER\":{0},\"CONTAINER\":{1},\"AVAILABLE\":1,\"KEY\":\"{2}\",\"NICENAME\":\"{2}\",\"serial\":\"{3}\"}}",
                        r.Key.Item1, r.Key.Item2, r.Value.Item1, r.Value.Item2));
                default: return null;
            }
        }
    }
}
