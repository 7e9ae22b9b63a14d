using Agilent.LabDeviceToolkit.LC;

namespace Agilent.LabDeviceToolkit.CE.Common
{
    //System class built on the LC Toolkit base class
    public class IRPSystem : LCToolBase
    {
       /// <summary>
        /// Maps the instrument module type name to its user control
       /// </summary>
        public IRPSystem()
        {
            // Modules reporting type name G7150 are shown with the IRPSystemUI control.
            MapModuleTypeNamesToUserControl("G7150", typeof (IRPSystemUI));
        }
    }
}
