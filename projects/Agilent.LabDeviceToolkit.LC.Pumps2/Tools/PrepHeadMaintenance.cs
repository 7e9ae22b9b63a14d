/*
 * Maps module type name "7161" to PrepHeadMaintenanceUI, so this tool shows that control for such
 * modules.
 */
using System.Runtime.CompilerServices;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tools
{
    public class PrepHeadMaintenance : LCToolBase
    {
        public PrepHeadMaintenance()
            : base()
        {
            MapModuleTypeNamesToUserControl("7161", typeof(PrepHeadMaintenanceUI));
        }
    }
}
