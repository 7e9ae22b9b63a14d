/*
 * Computes the reflected CRC-32 (polynomial 0xEDB88320) over a byte array. The 256-entry table is
 * rebuilt on every call, and the seed is used as given with no final inversion, so UploadCuData's
 * seed-0 check matches only a sender that computes it the same way.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.UploadCU
{
    internal class UploadCrc
    {
        private static readonly uint CRC_LOOKUP_TABLE_SIZE = 256;
        private static readonly uint CRC32_POLYNOMIAL = 0xedb88320;

        #region Implementation

        internal static uint CalculateCrc32(byte[] pData, uint seed)
        {
            uint[] lookupTable = new uint[CRC_LOOKUP_TABLE_SIZE];

            uint index;
            uint k;
            for (index = 0; index < CRC_LOOKUP_TABLE_SIZE; index++)
            {
                uint tempCrc = index;
                for (k = 8; k > 0; k--)
                {
                    if ((tempCrc & 1) == 1)
                    {
                        tempCrc = (tempCrc >> 1) ^ CRC32_POLYNOMIAL;
                    }
                    else
                    {
                        tempCrc = tempCrc >> 1;
                    }
                }

                lookupTable[index] = tempCrc;
            }

            for (k = 0; k < pData.Length; k++)
            {
                // Each byte indexes the table with the low 8 bits of crc XOR byte, and the result
                // is combined with the CRC shifted right by 8.
                seed = lookupTable[(seed ^ pData[k]) & 0xFF] ^ (seed >> 8);
            }

            return seed;
        }
        #endregion
    }
}
