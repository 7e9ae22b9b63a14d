/*
 * Reads a matched UVD section into a required flag and one waste and one block position, returning
 * null when either position is not an integer.
 */
namespace Agilent.LabDeviceToolkit.LC.Pumps2.Data
{
    public class UVDConfiguration : AutoModuleConfiguration
    {
        public UVDConfiguration(bool required, int wastePosition, int blockPosition)
        {
            this.Required = required;
            this.WastePositions.Add(wastePosition);
            this.BlockPositions.Add(blockPosition);
        }

        internal static UVDConfiguration ReadIn(string configString)
        {
            // For "UVD:!:Position:2#5;" the split gives UVD, !, Position, 2, 5 and an empty tail,
            // so index 3 is the waste position and index 4 is the block position.
            string[] splitConfig = configString.Split(new char[] { ';', '#', ':' });

            bool required = splitConfig[1].Equals("!");

            if (!int.TryParse(splitConfig[3], out var wastePosition) || !int.TryParse(splitConfig[4], out var blockPosition))
                return null;

            return new UVDConfiguration(required, wastePosition, blockPosition);
        }
    }
}
