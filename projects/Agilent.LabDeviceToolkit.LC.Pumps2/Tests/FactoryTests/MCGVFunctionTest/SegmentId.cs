namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.FactoryTests.MCGVFunctionTest
{
    public enum SegmentId
    {
        /// <summary>
        /// na is zero, so it is the default. h1 and h2 differ from H1 and H2 only by letter case.
        /// </summary>
        na,

        // Mid Segments.
        M0, M1, M2,

        // High Segments.
        H1, H2, H3, H4,

        // Low segments.
        h1, h2
    }
}
