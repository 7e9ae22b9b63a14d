/*
 * Registers BCRCleaningToolUI as the control shown for every module type name matching the given
 * pattern.
 */
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.UIControls2;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class BCRCleaningTool : LCToolBase
    {
        public BCRCleaningTool()
        {
            MapModuleTypeNamesToUserControl("7167[ABCD]|5668|4767|7137|3167", typeof(BCRCleaningToolUI));
        }
    }
}
