/*
 * Registers PositionAccuracyCalibrationUI as the user control for the single module type name
 * given.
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
    internal class PositionAccuracyCalibration : LCToolBase
    {
        public PositionAccuracyCalibration()
        {
            base.MapModuleTypeNamesToUserControl("1364D", typeof(PositionAccuracyCalibrationUI));
        }

    }
}
