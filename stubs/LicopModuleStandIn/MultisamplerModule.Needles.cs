// Stand-in for an LC instrument (see Program.cs): the needles the multisampler's sample handler
// holds and moves, and its draw from a vessel, for the sampler plug-in's injector steps. Not a
// model of real hardware.
using System;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Needles: the sample handler holds one needle at a time (NeedleInHand), fetched from its park
    /// station with NEEDLE:~TAKE n (needle 1 only with option DUAL_NEEDLE) and parked with
    /// NEEDLE:HOME; ACT:ACTIVE:NEEDLE? "1,n" while it holds needle n, "0,0" while it holds none.
    /// Where the needle is (NeedlePosition: floor, room, unit, row, column; ACT:NEEDLE:POS?): floor -1
    /// in its seat (NEEDLE:TO:HOME), floor 0 room 0 up (NEEDLE:UP, after taking or parking a
    /// needle), floor 0 room 1 at the reference vial (NEEDLE:TOPO:REFVIAL unit,row,column), a floor
    /// above 0 at a well of the palette on the lobby; NEEDLE:INTO:VESSEL mode,gap lowers it into the
    /// vessel it stands at. Each move reports event 25020; a move without a needle is refused.
    /// DRAW:POS with its 13 values (0, needle, volume given, volume, speed given, speed, offset
    /// given, offset, floor, room, unit, row, column) takes the needle in hand into the vessel (the
    /// reference vial at floor 0 room 1, else a well of the palette on the lobby) and the meter
    /// draws the volume (25029, 25031 beyond the head's volume: MoveMeter). ACT:ACTIVE:PALETTE?
    /// "1,floor,room,where" of the palette out of its drawer (ActivePalette; where 4: on the lobby),
    /// "0,0,0,0" while every palette is in its drawer.
    /// </summary>
    public sealed partial class MultisamplerModule
    {
        private const int ReferenceVialRoom = 1;
        private const int OnLobby = 4;

        /// <summary>The needle the sample handler holds (0: none); it holds the right needle, in its seat.</summary>
        public int NeedleInHand { get; set; } = 2;

        /// <summary>Where the needle is: floor (-1 in its seat, 0 up or at the reference vial), room, unit, row, column.</summary>
        public int[] NeedlePosition { get; } = { -1, 0, 0, 0, 0 };

        /// <summary>The palette out of its drawer: floor (0: none), room and where it is (4: on the lobby).</summary>
        public int[] ActivePalette { get; } = { 0, 0, 0 };

        private string Needles(string header, string argument)
        {
            string[] values = argument.Length == 0 ? new string[0] : argument.Split(',').Select(v => v.Trim()).ToArray();
            switch (header)
            {
                case "ACT:ACTIVE:NEEDLE?": return NeedleInHand == 0 ? "0,0" : "1," + NeedleInHand.ToString(Invariant);
                case "ACT:NEEDLE:POS?": return string.Join(",", NeedlePosition.Select(v => v.ToString(Invariant)));
                case "ACT:ACTIVE:PALETTE?": return ActivePalette[0] == 0 ? "0,0,0,0" : "1," + string.Join(",", ActivePalette.Select(v => v.ToString(Invariant)));
                case "NEEDLE:~TAKE":
                    {
                        int needle = (int)Number(argument, 1, 2);
                        if (!NeedleExists(needle))
                            throw new ArgumentException(argument);
                        // the needle held before goes back to its park station
                        NeedleInHand = needle;
                        return MoveNeedle(0, 0, 0, 0, 0);
                    }
                case "NEEDLE:HOME":
                    {
                        string reply = MoveNeedle(0, 0, 0, 0, 0);
                        NeedleInHand = 0;
                        return reply;
                    }
                case "NEEDLE:UP": return MoveNeedle(0, 0, 0, 0, 0);
                case "NEEDLE:TOPO:REFVIAL":
                    if (values.Length != 3)
                        throw new ArgumentException(argument);
                    return MoveNeedle(new[] { 0, ReferenceVialRoom }.Concat(values.Select(v => (int)Number(v, 0, 999))).ToArray());
                case "NEEDLE:INTO:VESSEL":
                    if (values.Length != 2)
                        throw new ArgumentException(argument);
                    Number(values[1], 0, 100);
                    if (!AtVessel(NeedlePosition[0], NeedlePosition[1]))
                        throw new InvalidOperationException("no vessel below the needle");
                    return MoveNeedle(NeedlePosition.ToArray());
                case "DRAW:POS":
                    {
                        if (values.Length != 13)
                            throw new ArgumentException(argument);
                        int[] place = values.Skip(8).Select(v => (int)Number(v, 0, 999)).ToArray();
                        double volume = Number(values[3], 0, 1000);
                        Number(values[5], 0, 100000);
                        if ((int)Number(values[1], 1, 2) != NeedleInHand || !AtVessel(place[0], place[1]))
                            throw new InvalidOperationException();
                        place.CopyTo(NeedlePosition, 0);
                        MoveMeter(volume);
                        return "";
                    }
                default: return null;
            }
        }

        /// <summary>A vessel at the place: the reference vial, or a well of the palette on the lobby.</summary>
        private bool AtVessel(int floor, int room)
        {
            return floor == 0 ? room == ReferenceVialRoom : floor == ActivePalette[0] && room == ActivePalette[1] && ActivePalette[2] == OnLobby;
        }

        /// <summary>Moves the needle in hand to the position, 25020 once there.</summary>
        private string MoveNeedle(params int[] position)
        {
            if (NeedleInHand == 0)
                throw new InvalidOperationException("no needle");
            position.CopyTo(NeedlePosition, 0);
            After(200, () => Raise("EF", 25020, 0));
            return "";
        }
    }
}
