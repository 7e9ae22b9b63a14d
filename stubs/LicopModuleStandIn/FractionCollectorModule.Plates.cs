// Stand-in for an LC instrument (see Program.cs): the plates and the arm of the fraction collector
// (FractionCollectorModule.cs), for the sampler plug-in's arm length and position accuracy
// calibrations. Not a model of real hardware.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Fraction collector's plates and arm: TRAY:TYPE? its two trays (Trays, "left,right" tray codes:
    /// 1 a vial tray, 5 a tray of four well plates); SETU? tray,plate the plate's type (Plates, by
    /// plate; WP384 for one not listed); LIST "DFUX" the plate types it knows (WP384: 16 x 24 wells,
    /// WP96: 8 x 12); PINS? its pusher (PusherInstalled), CNON/CNOF (events 4356/4357); ALEN? and
    /// ALEN its arm length in mm (ArmLength; ready event 109 once taken); TRAY:CORR? tray,plate,row,col
    /// the correction ("tray,plate,row,col,type,x,y,z") it works with, TRAY:CORR
    /// tray,plate,row,col,type,x,y,z sets one, TRAY:COAC tray,plate stores those of the plate
    /// (StoredCorrections); NDLE:CORR tray,plate,row,col,x,y,z moves the needle over a well with the
    /// offsets given (NeedleAt; event 4260), refused for a well the plate does not have or a move
    /// listed in RefusedMoves (MOVE: FractionCollectorModule.PurgeNeedle.cs); DLOC 1/0 door sensor off/on;
    /// DOOR opens the front door (FrontDoorOpen; event 4350 once open), refused while the door sensor is on.
    /// </summary>
    public sealed partial class FractionCollectorModule
    {
        private static readonly Dictionary<string, int[]> PlateTypes = new Dictionary<string, int[]>
        {
            { "WP384", new[] { 16, 24 } },
            { "WP96", new[] { 8, 12 } },
        };

        public string Trays { get; set; } = "1,0";
        public Dictionary<int, string> Plates { get; } = new Dictionary<int, string>();
        public bool PusherInstalled { get; set; } = true;
        public double ArmLength { get; set; } = 250.0;
        /// <summary>The corrections (x, y, z in mm) by "tray,plate,row,col": those it works with, those it has stored.</summary>
        public Dictionary<string, double[]> Corrections { get; } = new Dictionary<string, double[]>();
        public Dictionary<string, double[]> StoredCorrections { get; } = new Dictionary<string, double[]>();
        /// <summary>Where the needle is: "HOME", or "tray,plate,row,col,x,y,z".</summary>
        public string NeedleAt { get; private set; } = "HOME";
        /// <summary>Needle moves ("tray,plate,row,col") that the collector refuses.</summary>
        public List<string> RefusedMoves { get; } = new List<string>();
        public bool DoorSensorOff { get; private set; }
        /// <summary>The front door is open (the operator closes it).</summary>
        public bool FrontDoorOpen { get; set; }

        private string PlateAnswer(string header, string argument)
        {
            switch (header)
            {
                case "SETU?":
                    {
                        string[] parts = argument.Split(',');
                        int plate = (int)Number(parts[parts.Length - 1], 1, 8);
                        return string.Format(Invariant, "{0},{1},\"{2}\",0,0,0,0", parts[0].Trim(), plate, PlateType(plate));
                    }
                case "PINS?": return PusherInstalled ? "1" : "0";
                case "CNON":
                case "CNOF":
                    PlateLater(100, () => Raise("EF", header == "CNON" ? 4356 : 4357, 0));
                    return "";
                case "ALEN?": return ArmLength.ToString("0.000", Invariant);
                case "ALEN":
                    ArmLength = Number(argument, 100, 400);
                    PlateLater(100, () => Raise("ES", 109, 0));
                    return "";
                case "TRAY:CORR?":
                    {
                        double[] xyz;
                        string well = Well(argument.Split(','));
                        if (!Corrections.TryGetValue(well, out xyz))
                            xyz = new double[3];
                        return string.Format(Invariant, "{0},2,{1:0.000},{2:0.000},{3:0.000}", well, xyz[0], xyz[1], xyz[2]);
                    }
                case "TRAY:CORR":
                    {
                        string[] parts = argument.Split(',');
                        if (parts.Length != 8)
                            throw new ArgumentException(argument);
                        Corrections[Well(parts)] = parts.Skip(5).Select(v => Number(v, -10, 10)).ToArray();
                        return "";
                    }
                case "TRAY:COAC":
                    {
                        string plate = string.Join(",", argument.Split(',').Select(p => p.Trim())) + ",";
                        foreach (KeyValuePair<string, double[]> correction in Corrections.Where(c => c.Key.StartsWith(plate)))
                            StoredCorrections[correction.Key] = (double[])correction.Value.Clone();
                        return "";
                    }
                case "NDLE:CORR":
                    {
                        string[] parts = argument.Split(',');
                        if (parts.Length != 7)
                            throw new ArgumentException(argument);
                        string well = Well(parts);
                        int[] size = PlateTypes[PlateType((int)Number(parts[1], 1, 8))];
                        if (Number(parts[2], 1, 99) > size[0] || Number(parts[3], 1, 99) > size[1] || RefusedMoves.Contains(well))
                            throw new InvalidOperationException(well);
                        NeedleAt = string.Format(Invariant, "{0},{1:0.000},{2:0.000},{3:0.000}", well, Number(parts[4], -10, 10), Number(parts[5], -10, 10), Number(parts[6], -10, 10));
                        PlateLater(100, () => Raise("EF", 4260, 0));
                        return "";
                    }
                case "DLOC": DoorSensorOff = Number(argument, 0, 1) == 1; return "";
                case "DOOR":
                    if (!DoorSensorOff)
                        throw new InvalidOperationException("door sensor on");
                    PlateLater(300, () =>
                    {
                        FrontDoorOpen = true;
                        Raise("ES", 4350, 0);
                    });
                    return "";
                default:
                    return null;
            }
        }

        protected override IEnumerable<string> ListValues(string name)
        {
            if (name != "DFUX")
                return null;
            return PlateTypes.Select(t => string.Format(Invariant, "\"{0}\",127.76,85.48,9.0,12.1,{1:0.0},{1:0.0},0,{2},{3},1,3.6,14.4,11.6,0.1,1", t.Key, 72.0 / t.Value[0], t.Value[0], t.Value[1])).ToList();
        }

        private string PlateType(int plate)
        {
            string type;
            return Plates.TryGetValue(plate, out type) ? type : "WP384";
        }

        /// <summary>"tray,plate,row,col" of the command's first four numbers.</summary>
        private static string Well(string[] parts)
        {
            if (parts.Length < 4)
                throw new ArgumentException(string.Join(",", parts));
            return string.Join(",", parts.Take(4).Select(p => ((int)Number(p, 0, 99)).ToString(Invariant)));
        }

        private void PlateLater(int milliseconds, Action action)
        {
            System.Threading.Tasks.Task.Delay(milliseconds).ContinueWith(_ =>
            {
                lock (Sync)
                    action();
            });
        }
    }
}
