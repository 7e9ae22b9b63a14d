/*
 * Segment types named by their percentage split; the leading underscore lets each name start with
 * a digit.
 */
namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.FactoryTests.MCGVFunctionTest
{
    /// <summary>
    /// See HQCERT969-251.
    /// </summary>
    public enum SegmentType
    {
        _100_Percent,
        _50_50_Percent,
        _25_25_25_Percent
    }
}
