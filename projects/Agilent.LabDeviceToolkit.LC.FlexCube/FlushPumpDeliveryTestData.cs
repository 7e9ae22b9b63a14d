using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.LC.FlexCube
{
    /// <summary>
    /// The data of the fixed loop leak test's procedure (test values, limits, results), as
    /// SomeTestData is for the heater calibration; the test reads none of it yet.
    /// </summary>
    internal class FlushPumpDeliveryTestData
    {
        private TestXmlData data;

        internal FlushPumpDeliveryTestData(TestXmlData data)
        {
            this.data = data;
        }
    }
}
