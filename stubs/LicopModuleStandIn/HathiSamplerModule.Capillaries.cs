// Stand-in for an LC instrument (see Program.cs): the analytical and preparative sample loop
// capillaries of the open-bed sampler, for the capillary configuration of its control screen. Not a
// model of real hardware.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Capillaries: LIST "~ODF:OBJECTDATA" lists the ones the sampler knows (volume obs_capillary:
    /// ID with its NAMEKEY, TYPE loop, ISANALYTICAL and ISPREPARATIVE 0|1, USERSTRING); LOOP:ANA?
    /// and LOOP:PREP? give the loop capillary installed in the analytical and the preparative path
    /// (its name key), LOOP:ANA "key" and LOOP:PREP "key" install a known one of that path; several
    /// of them may come in one message, separated by ';'.
    /// </summary>
    public sealed partial class HathiSamplerModule
    {
        /// <summary>The capillaries the sampler knows: name key, type, analytical (0|1), preparative (0|1) and text.</summary>
        public List<string[]> Capillaries { get; } = new List<string[]>
        {
            new[] { "G7169-60100", "loop", "1", "0", "Sample loop 100 ul" },
            new[] { "G7169-60500", "loop", "1", "1", "Sample loop 500 ul" },
            new[] { "G7169-62000", "loop", "0", "1", "Sample loop 2000 ul" },
        };

        /// <summary>The loop capillary (name key) installed in the analytical path.</summary>
        public string AnalyticalLoop { get; private set; } = "G7169-60100";

        /// <summary>The loop capillary (name key) installed in the preparative path.</summary>
        public string PreparativeLoop { get; private set; } = "G7169-62000";

        private string Capillary(string header, string argument)
        {
            int more = argument.IndexOf(';');
            if (more >= 0)
            {
                // the rest of the message: the next commands, run in order after this one
                string value = Capillary(header, argument.Substring(0, more).Trim());
                foreach (string command in argument.Substring(more + 1).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()))
                {
                    int space = command.IndexOf(' ');
                    if (value == null || Capillary((space < 0 ? command : command.Substring(0, space)).ToUpperInvariant(), space < 0 ? "" : command.Substring(space + 1).Trim()) == null)
                        return null;
                }
                return value;
            }
            switch (header)
            {
                case "LOOP:ANA?": return AnalyticalLoop;
                case "LOOP:PREP?": return PreparativeLoop;
                case "LOOP:ANA":
                case "LOOP:PREP":
                    {
                        bool analytical = header == "LOOP:ANA";
                        string key = argument.Trim().Trim('"');
                        if (!Capillaries.Any(c => c[0] == key && c[1] == "loop" && c[analytical ? 2 : 3] == "1"))
                            throw new ArgumentException(argument);
                        if (analytical)
                            AnalyticalLoop = key;
                        else
                            PreparativeLoop = key;
                        return "";
                    }
                default: return null;
            }
        }

        private IEnumerable<string> CapillaryObjects()
        {
            return Capillaries.Select(c => string.Format(Invariant, "@obs_capillary,'{{\"ID\":{{\"NAMEKEY\":\"{0}\"}},\"TYPE\":\"{1}\",\"ISANALYTICAL\":{2},\"ISPREPARATIVE\":{3},\"USERSTRING\":\"{4}\"}}'", c[0], c[1], c[2], c[3], c[4])).ToList();
        }
    }
}
