// Stand-in for an LC instrument (see Program.cs): the seat and loop capillaries of the multisampler's
// two needles, for the loop configuration of its control screen. Not a model of real hardware.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Capillaries: LIST "~ODF:OBJECTDATA" lists the ones the sampler knows (volume capillary: ID
    /// with its NAMEKEY, TYPE seat, loopLeft or loopRight, USERSTRING); METER:CAP:LEFT? and
    /// METER:CAP:RIGHT? give the seat and loop capillary installed at the left (needle 1, option
    /// DUAL_NEEDLE) and the right needle ("seat","loop"); METER:CAP:LEFT|RIGHT "seat","loop"
    /// installs known ones.
    /// </summary>
    public sealed partial class MultisamplerModule
    {
        /// <summary>The capillaries the sampler knows: name key, type (seat, loopLeft, loopRight) and text.</summary>
        public List<string[]> Capillaries { get; } = new List<string[]>
        {
            new[] { "G7167-87017", "seat", "Seat capillary 0.12 mm" },
            new[] { "G7167-87012", "seat", "Seat capillary 0.17 mm" },
            new[] { "G7167-60500", "loopLeft", "Left sample loop 20 ul" },
            new[] { "G7167-60510", "loopLeft", "Left sample loop 100 ul" },
            new[] { "G7167-60600", "loopRight", "Right sample loop 20 ul" },
            new[] { "G7167-60610", "loopRight", "Right sample loop 40 ul" },
        };

        /// <summary>The seat and loop capillary (name keys) installed at the left needle.</summary>
        public string[] LeftCapillaries { get; } = { "G7167-87017", "G7167-60500" };

        /// <summary>The seat and loop capillary (name keys) installed at the right needle.</summary>
        public string[] RightCapillaries { get; } = { "G7167-87012", "G7167-60600" };

        private string Capillary(string header, string argument)
        {
            switch (header)
            {
                case "METER:CAP:LEFT?":
                    if (!Options.Split(',').Contains("DUAL_NEEDLE"))
                        throw new InvalidOperationException("no left needle");
                    return Quote(LeftCapillaries[0]) + "," + Quote(LeftCapillaries[1]);
                case "METER:CAP:RIGHT?": return Quote(RightCapillaries[0]) + "," + Quote(RightCapillaries[1]);
                case "METER:CAP:LEFT":
                case "METER:CAP:RIGHT":
                    {
                        bool left = header.EndsWith("LEFT");
                        if (left && !Options.Split(',').Contains("DUAL_NEEDLE"))
                            throw new InvalidOperationException("no left needle");
                        string[] keys = argument.Split(',').Select(k => k.Trim().Trim('"')).ToArray();
                        string loop = left ? "loopLeft" : "loopRight";
                        if (keys.Length != 2 || !Capillaries.Any(c => c[0] == keys[0] && c[1] == "seat") || !Capillaries.Any(c => c[0] == keys[1] && c[1] == loop))
                            throw new ArgumentException(argument);
                        keys.CopyTo(left ? LeftCapillaries : RightCapillaries, 0);
                        return "";
                    }
                default: return null;
            }
        }

        private IEnumerable<string> CapillaryObjects()
        {
            return Capillaries.Select(c => string.Format(Invariant, "@capillary,'{{\"ID\":{{\"NAMEKEY\":\"{0}\"}},\"TYPE\":\"{1}\",\"USERSTRING\":\"{2}\"}}'", c[0], c[1], c[2])).ToList();
        }
    }
}
