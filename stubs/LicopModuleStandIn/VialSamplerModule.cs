// Stand-in for an LC instrument (see Program.cs): a vial sampler (G7129, G7157) with the seat and
// loop capillaries its maintenance screens check. Not a model of real hardware.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Vial sampler: LIST "~ODF:OBJECTDATA" lists the capillaries it knows (volume vs_capillary: ID
    /// with its NAMEKEY, TYPE seat or loop, USERSTRING), METER:CAP? gives the installed seat and
    /// loop capillary ("seat","loop"), METER:CAP "seat","loop" installs known ones.
    /// </summary>
    public sealed partial class VialSamplerModule : StandInModule
    {
        public VialSamplerModule(StandInServer server, string type, string serial) : base(server, type, serial)
        {
            // initialized, as a sampler is once switched on, with the wear of its needle, seat and metering seal
            NotReadyBits = 0;
            Counters["NCNT"] = 24000;
            Counters["SCNT"] = 12000;
            Counters["METER"] = 800;
            Trays = type.Contains("7157") ? "101,101" : "104,102";
        }

        /// <summary>The capillaries the sampler knows: name key, type (seat or loop) and text.</summary>
        public List<string[]> Capillaries { get; } = new List<string[]>
        {
            new[] { "G7129-87017", "seat", "Seat capillary 0.12 mm" },
            new[] { "G7129-87012", "seat", "Seat capillary 0.17 mm" },
            new[] { "G7129-60500", "loop", "Sample loop 20 ul" },
            new[] { "G7129-60600", "loop", "Sample loop 100 ul" },
        };

        /// <summary>The installed seat and loop capillary (name keys).</summary>
        public string[] Installed { get; } = { "G7129-87017", "G7129-60500" };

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
                case "METER:CAP?": return Quote(Installed[0]) + "," + Quote(Installed[1]);
                case "METER:CAP":
                    {
                        string[] keys = argument.Split(',').Select(k => k.Trim().Trim('"')).ToArray();
                        if (keys.Length != 2 || !Capillaries.Any(c => c[0] == keys[0] && c[1] == "seat") || !Capillaries.Any(c => c[0] == keys[1] && c[1] == "loop"))
                            throw new ArgumentException(argument);
                        keys.CopyTo(Installed, 0);
                        return "";
                    }
                default: return Service(header, argument);
            }
        }

        protected override IEnumerable<string> ListValues(string name)
        {
            if (name != "~ODF:OBJECTDATA")
                return null;
            return Capillaries.Select(c => string.Format(Invariant, "@vs_capillary,'{{\"ID\":{{\"NAMEKEY\":\"{0}\"}},\"TYPE\":\"{1}\",\"USERSTRING\":\"{2}\"}}'", c[0], c[1], c[2])).ToList();
        }

        protected override IEnumerable<string> HomeValues()
        {
            yield break;
        }
    }
}
