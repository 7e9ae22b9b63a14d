/*
 * Declares a class whose only member is an empty parameterless constructor, so it does nothing.
 */
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;

using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Analysis;
using G7101A.Resources;

namespace G7101A
{
    class IRPAirPumpTest
    {
        public IRPAirPumpTest()
        {
        }
    }
}
