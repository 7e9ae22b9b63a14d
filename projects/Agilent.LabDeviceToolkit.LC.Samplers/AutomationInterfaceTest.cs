/*
 * Registers AutomationInterfaceTestUI as the user control shown for module type 2254A.
 */
using Agilent.LabDeviceToolkit.Tests.LC;
using AgilentUtilities = Agilent.LabDeviceToolkit;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    class AutomationInterfaceTest: LCToolBase
    {
        public AutomationInterfaceTest()
        {
           MapModuleTypeNamesToUserControl("2254A", typeof(AutomationInterfaceTestUI));
        }
    }
}
