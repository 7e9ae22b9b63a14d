/*
 * Registers MonitorToolUI as the user control for the pipe-separated module type names passed to
 * the base class mapping in the constructor.
 */
#region Using Directives

using System.Windows.Forms;

#endregion

namespace Agilent.LabDeviceToolkit.LC.Degassers
{
    /// <summary>
    /// Main tool class for Degasser
    /// </summary>
    public class MonitorTool : LCToolBase
    {
        public MonitorTool()
        {
            MapModuleTypeNamesToUserControl(
                "1310A|1311A|1312A|1312B|1376A|2226A",
                typeof (MonitorToolUI));
        }
    }
}
