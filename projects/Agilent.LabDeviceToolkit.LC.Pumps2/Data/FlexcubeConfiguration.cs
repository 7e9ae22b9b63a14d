/*
 * AutoModuleConfiguration holds the shared required flag and the waste and block position lists.
 * FlexcubeConfiguration adds the two solvent selections and turns a matched Flexcube section into
 * an instance, returning null when either position pair will not parse.
 */
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Data
{
    public class AutoModuleConfiguration
    {
        public bool Required { get; protected set; }
        public List<int> WastePositions { get; private set; }
        public List<int> BlockPositions { get; private set; }

        public AutoModuleConfiguration()
        {
            this.WastePositions = new List<int>();
            this.BlockPositions = new List<int>();
            this.Required = false;
        }

        /// <summary>
        /// Succeeds only for exactly two comma-separated integers, e.g. "3,-1" gives [3, -1].
        /// Otherwise it returns false with an empty list.
        /// </summary>
        protected static bool ParseIntPair(string pair, out List<int> values)
        {
            values = new List<int>();

            string[] splitPair = pair.Split(',');
            if (splitPair.Length == 2)
            {
                if (int.TryParse(splitPair[0], out var tmp1) && int.TryParse(splitPair[1], out var tmp2))
                {
                    values.Add(tmp1);
                    values.Add(tmp2);
                    return true;
                }
            }
            return false;
        }
    }

    public class FlexcubeConfiguration : AutoModuleConfiguration
    {
        public string SSVA { get; private set; }
        public string SSVB { get; private set; }

        public FlexcubeConfiguration(bool required, List<int> wastePositions, List<int> blockPositions, string ssva, string ssvb)
        {
            this.Required = required;
            this.WastePositions.AddRange(wastePositions);
            this.BlockPositions.AddRange(blockPositions);
            this.SSVA = ssva;
            this.SSVB = ssvb;
        }

        internal static FlexcubeConfiguration ReadIn(string configString)
        {
            // For "Flexcube:!:Position:3,4#-1,-1:Solvent:A1,B2;" the split gives Flexcube, !,
            // Position, 3,4, -1,-1, Solvent, A1,B2 and an empty tail. Indexes 1, 3, 4 and 6
            // therefore hold the flag, the waste pair, the block pair and the solvents.
            string[] splitConfig = configString.Split(new char[] { ';', '#', ':' });

            // '!' marks the module as required, and '*' leaves it optional.
            bool required = splitConfig[1].Equals("!");

            List<int> wastePositions, blockPositions;
            if (!ParseIntPair(splitConfig[3], out wastePositions) || !ParseIntPair(splitConfig[4], out blockPositions))
                return null;

            string ssva = splitConfig[6].Split(',')[0];
            string ssvb = splitConfig[6].Split(',')[1];

            return new FlexcubeConfiguration(required, wastePositions, blockPositions, ssva, ssvb);
        }
    }
}
