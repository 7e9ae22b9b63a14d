/*
 * Holds the four MD5 initial chaining words A to D as uint values.
 */
namespace Agilent.InstrDiag.Helper
{
    public enum MD5InitializerConstant : uint
    {
        A = 0x67452301,
        B = 0xefcdab89,
        C = 0x98badcfe,
        D = 0x10325476
    }
}
