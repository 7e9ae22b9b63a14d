/*
 * Parses a final-test configuration string into optional Flexcube and UVD settings. Each is left
 * null when its section is absent or malformed. The regexes find each section, and the per-module
 * ReadIn methods split it.
 */
using System.Text.RegularExpressions;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Data
{
    public class FinalTestFlowPathConfiguration
    {
        /// <summary>
        /// Each position is one digit or -1, so positions run from 0 to 9 or are -1.
        /// </summary>
        private static Regex FlexcubePositionRegex = new Regex("Flexcube:[*!]:Position:(-1|\\d),(-1|\\d)#(-1|\\d),(-1|\\d):Solvent:(-1|A1|A2),(-1|B1|B2);");
        private static Regex UvdPositionRegex = new Regex("UVD:[*!]:Position:(-1|\\d)#(-1|\\d);");

        public FlexcubeConfiguration Flexcube { get; private set; }
        public UVDConfiguration UVD { get; private set; }

        public FinalTestFlowPathConfiguration()
        {
            this.Flexcube = null;
            this.UVD = null;
        }

        public static FinalTestFlowPathConfiguration ReadIn(string configString)
        {
            FinalTestFlowPathConfiguration cnf = new FinalTestFlowPathConfiguration();
            // Both regexes need a closing ';'. Appending one lets a section at the very end of the
            // string match even without its own terminator.
            configString += ";";

            Match match = FlexcubePositionRegex.Match(configString);
            if (match.Success)
            {
                cnf.Flexcube = FlexcubeConfiguration.ReadIn(match.ToString());
            }
            match = UvdPositionRegex.Match(configString);
            if (match.Success)
            {
                cnf.UVD = UVDConfiguration.ReadIn(match.ToString());
            }

            return cnf;
        }
    }
}
