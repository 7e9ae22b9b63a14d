/*
 * Registers RIDToolsUI as the user control for the module type names given in the string passed to
 * MapModuleTypeNamesToUserControl.
 */
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.Command;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.Event;
using Agilent.LabDeviceToolkit.LC.Property;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class RIDTools : LCToolBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RIDTools()
        {
            MapModuleTypeNamesToUserControl("1362|7162", typeof(RIDToolsUI));
        }
    }
}
