// Stand-in for an LC instrument (see Program.cs): the vial sampler's maintenance positions, as its
// maintenance screen drives them. Not a model of real hardware.
using System;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Maintenance positions: CNON takes the needle to where it is changed, CPON the metering piston
    /// and CGON the gripper out (events 34212, 34200, 34377 once there); CNOF, CPOF and CGOF take
    /// them back (34212, 34378, 34376). Meanwhile the sampler is in service mode (not ready, bit 20;
    /// ~RDY? "ServiceMode"). At the needle change position CNDWN and CNUP lower and lift the needle
    /// (34212), and CNMR d moves the lowered needle by d mm (down positive). A command that the
    /// position does not allow is refused. A command changes the state at once, its event follows
    /// (the driver keeps the last event of each code, so a screen waiting for 34212 again may go on
    /// before it comes).
    /// </summary>
    public sealed partial class VialSamplerModule
    {
        private const int ServiceModeBit = 1 << 20;

        /// <summary>The part out for maintenance: "Needle", "Piston", "Gripper", or "" for none.</summary>
        public string ServicePosition { get; private set; } = "";

        /// <summary>Whether the needle is lowered at its change position.</summary>
        public bool NeedleDown { get; private set; }

        /// <summary>How far (mm, down positive) CNMR moved the lowered needle.</summary>
        public double NeedleOffset { get; private set; }

        private string Service(string header, string argument)
        {
            switch (header)
            {
                case "CNON": return ToPosition("Needle", 34212);
                case "CPON": return ToPosition("Piston", 34200);
                case "CGON": return ToPosition("Gripper", 34377);
                case "CNOF": return Back("Needle", 34212);
                case "CPOF": return Back("Piston", 34378);
                case "CGOF": return Back("Gripper", 34376);
                case "CNDWN":
                case "CNUP":
                    {
                        bool down = header == "CNDWN";
                        if (ServicePosition != "Needle" || NeedleDown == down)
                            throw new InvalidOperationException();
                        NeedleDown = down;
                        After(300, () => Raise("EF", 34212, 0));
                        return "";
                    }
                case "CNMR":
                    {
                        double distance = Number(argument, -5, 5);
                        if (ServicePosition != "Needle" || !NeedleDown)
                            throw new InvalidOperationException();
                        NeedleOffset += distance;
                        return "";
                    }
                default: return Transport(header, argument);
            }
        }

        /// <summary>Takes the part out (service mode) unless another one is; its event once there.</summary>
        private string ToPosition(string part, int done)
        {
            if (ServicePosition != "")
                throw new InvalidOperationException();
            ServicePosition = part;
            SetNotReady(ServiceModeBit, true);
            After(500, () => Raise("EF", done, 0));
            return "";
        }

        /// <summary>Takes the part back (service mode ends) if it is out; its event once there.</summary>
        private string Back(string part, int done)
        {
            if (ServicePosition != part)
                throw new InvalidOperationException();
            ServicePosition = "";
            NeedleDown = false;
            SetNotReady(ServiceModeBit, false);
            After(500, () => Raise("EF", done, 0));
            return "";
        }

        private void After(int milliseconds, Action action)
        {
            System.Threading.Tasks.Task.Delay(milliseconds).ContinueWith(_ =>
            {
                lock (Sync)
                    action();
            });
        }
    }
}
