// Stand-in for an LC instrument (see Program.cs): the needle of the fraction collector and its
// fraction switching valve, for the collector's purge of its needle. Not a model of real hardware.
using System;

namespace LicopModuleStandIn
{
    /// <summary>
    /// MOVE n moves the needle to the position n (4: the arm's home; event 4260 once there; refused while NeedleBlocked);
    /// FSV 1 switches the valve to the needle (open, each opening counted), FSV 0 back.
    /// </summary>
    public sealed partial class FractionCollectorModule
    {
        /// <summary>The position the needle was last moved to (0: not moved).</summary>
        public int NeedlePosition { get; private set; }
        /// <summary>The needle cannot move (the collector refuses MOVE).</summary>
        public bool NeedleBlocked { get; set; }
        public bool ValveOpen { get; private set; }
        /// <summary>How often the valve was opened.</summary>
        public int ValveOpenings { get; private set; }

        protected override string UnitCommand(string header, string argument)
        {
            string value = Needle(header, argument);
            if (value != null)
                Received.Add((header + " " + argument).Trim());
            return value;
        }

        private string Needle(string header, string argument)
        {
            switch (header)
            {
                case "MOVE":
                    {
                        int position = (int)Number(argument, 1, 10);
                        if (NeedleBlocked)
                            throw new InvalidOperationException("the needle is blocked");
                        if (position == 4)
                            NeedleAt = "HOME";
                        System.Threading.Tasks.Task.Delay(300).ContinueWith(_ =>
                        {
                            lock (Sync)
                            {
                                NeedlePosition = position;
                                Raise("EF", 4260, position);
                            }
                        });
                        return "";
                    }
                case "FSV":
                    {
                        bool open = Number(argument, 0, 1) == 1;
                        if (open && !ValveOpen)
                            ValveOpenings++;
                        ValveOpen = open;
                        return "";
                    }
                default:
                    return null;
            }
        }
    }
}
