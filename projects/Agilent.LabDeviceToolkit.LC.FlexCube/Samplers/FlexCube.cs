/*
 * Maps the module type name 4227A to the FlexCubeUI user control when the tool is constructed; the
 * class declares no other members.
 */
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.UIControls;
using LCControls;

namespace Samplers
{
    public class FlexCube : LCToolBase 
    {
        public FlexCube()
        {
            // Modules using custom UserControls
            // ---------------------------------
            this.MapModuleTypeNamesToUserControl("4227A", typeof(FlexCubeUI));
        }
    }
}
