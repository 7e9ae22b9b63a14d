/*
 * Declares a detector class that adds nothing to ICL_Detector: its constructor only forwards both
 * arguments, and the mapping attribute's pattern [GK]1362|[GK]7162 is what sets it apart.
 */
using System.Dynamic;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.Data;
using Agilent.LabDeviceToolkit.IO;
using System.Timers;
using System.Runtime.InteropServices.ComTypes;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors
{
	[ReflectionModule2ClassMapping(@"[GK]1362|[GK]7162")]
	public class ICL_Det_RID : ICL_Detector
	{
        internal ICL_Det_RID(IIxteVexDevDrv devDrv, LC1100Module mod) : base(devDrv, mod) {}
	}
}
