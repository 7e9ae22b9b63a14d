// Stand-in for an LC instrument (see Program.cs): an open-bed sampler (G7169, its arm over a bed of
// drawers with racks) for the sampler's step screens. Not a model of real hardware.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Open-bed sampler: LIST "BED_UNITS" lists the units on its bed (drawer, rack, unit type and
    /// its geometry); ACT:ROBOT:POS? where the arm is ("0,1" home, "2,1" waste, "1,1,drawer,rack,
    /// unit,row,column" over the bed, "10,1" where the needle is changed); SERVICE:NEEDLE:TO:HOME,
    /// :TO:WASTE and :TO:SERVICE move the arm (event 33197 once there); SERVICE:TUBING 0|1 closes
    /// and opens the needle's tubing (NeedleTubingOpen); VALVE:BYPASS and VALVE:MAINPASS switch the injection valve
    /// (events 33005 bypass, 33006 mainpass once switched), ACT:FLOWPATH:STATE? (the sampler's mode, 1
    /// analytical, then the flow path: 1 mainpass, 2 bypass).
    /// </summary>
    public sealed partial class HathiSamplerModule : StandInModule
    {
        public HathiSamplerModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
        }

        /// <summary>The units on the bed: drawer, rack, then the unit's type and geometry.</summary>
        public List<string> BedUnits { get; } = new List<string>
        {
            "1,1,\"VIAL_2ML\",6,9,15.0,15.0,0,0,0",
            "1,2,\"WELLPLATE_96\",8,12,9.0,9.0,0,0,0",
        };

        /// <summary>Where the arm is: "0,1" home, "2,1" waste.</summary>
        public string ArmPosition { get; set; } = "0,1";

        /// <summary>Whether the needle's tubing is open (SERVICE:TUBING 1) or closed for a needle change (0).</summary>
        public bool NeedleTubingOpen { get; private set; } = true;

        /// <summary>The injection valve's flow path: 1 mainpass, 2 bypass.</summary>
        public int FlowPath { get; private set; } = 1;

        /// <summary>The commands the sampler accepted, in their order.</summary>
        public List<string> Received { get; } = new List<string>();

        protected override string Execute(string header, string argument)
        {
            string value = Answer(header, argument);
            if (value != null)
                Received.Add((header + " " + argument).Trim());
            return value;
        }

        private string Answer(string header, string argument)
        {
            switch (header)
            {
                case "ACT:ROBOT:POS?": return ArmPosition;
                case "SERVICE:TUBING":
                    NeedleTubingOpen = Number(argument, 0, 1) == 1;
                    return "";
                case "SERVICE:NEEDLE:TO:HOME":
                case "SERVICE:NEEDLE:TO:WASTE":
                case "SERVICE:NEEDLE:TO:SERVICE":
                    {
                        string position = header.EndsWith("HOME") ? "0,1" : header.EndsWith("WASTE") ? "2,1" : "10,1";
                        After(500, () =>
                        {
                            ArmPosition = position;
                            Raise("EF", 33197, 0);
                        });
                        return "";
                    }
                case "ACT:FLOWPATH:STATE?": return Mode.ToString(Invariant) + "," + FlowPath.ToString(Invariant);
                case "VALVE:BYPASS":
                case "VALVE:MAINPASS":
                    {
                        int flowPath = header == "VALVE:BYPASS" ? 2 : 1;
                        After(300, () =>
                        {
                            FlowPath = flowPath;
                            Raise("EF", flowPath == 2 ? 33005 : 33006, 0);
                        });
                        return "";
                    }
                default: return Robot(header, argument) ?? Capillary(header, argument);
            }
        }

        protected override IEnumerable<string> ListValues(string name)
        {
            return name == "BED_UNITS" ? BedUnits : name == "~ODF:OBJECTDATA" ? CapillaryObjects() : RobotList(name);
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
            yield break;
        }
    }
}
