/*
 * Registers DelayVolumeToolUI as the user control for every module type named in the '|'-separated
 * list.
 */
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.UIControls2;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    internal class DelayVolumeTool : LCToolBase
    {
        public DelayVolumeTool()
        {
            base.MapModuleTypeNamesToUserControl("1364|5664|9352|7166|7159|1234", typeof(DelayVolumeToolUI));
        }

    }
}
