/*
 * Declares a detector class that adds nothing to ICL_Det_DAD; all its behavior is inherited.
 */
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors
{
    [ReflectionModule2ClassMapping("[GK]4212|[GK]7117")]
    public class ICL_Det_Orca : ICL_Det_DAD
    {
        /// <summary>
        /// Internal, so only this assembly can construct it; arguments pass straight to the base.
        /// </summary>
        internal ICL_Det_Orca(IIxteVexDevDrv devDrv, LC1100Module mod) : base(devDrv, mod)
        {
        }
    }
}
