/*
 * Picks the gripper alignment control by matching module type names.
 */
using Agilent.LabDeviceToolkit.LC.InstrumentControl;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    class GripperAlignment : LCToolBase
    {
        public GripperAlignment() : base()
        {
            // Each pattern string maps the matching module type names to the control type shown
            // for them.
            MapModuleTypeNamesToUserControl("1313A|1329[AB]|1389A|2260A|4282[AB]|4303A|5629A", typeof(GripperAlignment1595));
            MapModuleTypeNamesToUserControl("7129|7157", typeof(MosquitoAutoReferencingUI));
        }
    }
}
